/*
 * Stand-in for the chart library's document-object types (not available here): the selection
 * list that interactive tools act on.
 */
using System.Collections.Generic;

namespace Nevron.Dom
{
    public class NSelection : List<object>
    {
    }
}
