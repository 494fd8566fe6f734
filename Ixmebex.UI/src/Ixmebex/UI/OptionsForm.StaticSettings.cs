/*
 * Holds static settings for the options window: a settings serializer opened at type load, two
 * fixed executable paths, and a pattern for reading a product name from text.
 */
using System.Text.RegularExpressions;
using Ixmebex.ApplicationSettings;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public partial class OptionsForm : BaseForm
    {
        private static ApplicationSerializer s__ApplicationSerializer = ApplicationSerializer.Open( false );
        private static readonly string s_MarksmanEXEPath = "C:\\Program Files (x86)\\Ixmebex\\Marksman\\System\\Bin\\DalmeNix.exe";
        private static readonly string s_Ranger2EXEPath = "C:\\Program Files (x86)\\Ixmebex\\Ranger2\\System\\Bin\\DalmeNix.exe";
        /// <summary>
        /// The text must contain whitespace and then "/appType:". The word characters after it
        /// become the Product group, so "x.exe /appType:Abc" gives "Abc".
        /// </summary>
        private static Regex s_ProductMatcher = new Regex( ".+\\s+/appType:(?<Product>\\w+)" );
    }
}
