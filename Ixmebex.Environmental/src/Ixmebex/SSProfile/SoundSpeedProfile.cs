using Ixmebex.Helpers;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;

namespace Ixmebex.SSProfile
{
  /// <summary>
  /// The class which represents a uCam Sound speed profile
  /// </summary>
  [Serializable()]
  public class SoundSpeedProfile : ISoundSpeedProfile
  {
    // indicates the number of header lines in a .ssp file.  
    // line 1 starts with a *.
    // line 2 has the units.
    // line 3 has the number of valid samples
    // line 4 has the column descriptions).
    // line 5 has version information
    public static int   LINES_IN_HEADER     = 5;

    // extension of profile files (without the dot)
    public static string FileExtension = "cc";

    // Speed of sound uCam works with SVP, Salinity and residue
    public static int   COLS_IN_DATA_PROFILE = 4;
    /// <summary>
    /// Constructor for class SoundSpeedProfile
    /// </summary>
    public  SoundSpeedProfile()
    {
      m_Header = new List<string>(LINES_IN_HEADER);
      m_SoundSpeedProfileSamples = new List<ISSProfileSample>();
    }

    protected string m_FileName;

    /// <summary>
    /// Returns the populated status of the profile including the header information
    /// If there are no samples then the profile has no data
    /// </summary>
    public bool IsPresent
    {
      get
      {
        bool bResult = false;
        if(m_SoundSpeedProfileSamples != null && m_SoundSpeedProfileSamples.Count > 0)
        {
          bResult = true;
        }
        return (bResult);
      }
    }

    /// <summary>
    /// Property FileName
    /// </summary>
    public string FileName
    {
      get { return m_FileName; }
      set { m_FileName = value; }
    }
    protected List<string> m_Header;

    /// <summary>
    /// The lines representing the header
    /// </summary>
    public List<string> Header
    {
      get { return(m_Header); }
      set { m_Header = value; }
    }
    
    protected List<ISSProfileSample> m_SoundSpeedProfileSamples;

    /// <summary>
     /// The lines representing the samples (data)
    /// </summary>
    public List<ISSProfileSample> SoundSpeedProfileSamples
    {
      get { return (m_SoundSpeedProfileSamples); }
      set { m_SoundSpeedProfileSamples = value; }
    }

    
    /// <summary>
    /// Clears the members out of this class
    /// </summary>
    public void Clear()
    {
      m_SoundSpeedProfileSamples.Clear();
      m_Header.Clear();
      m_FileName = string.Empty;
    }

    /// <summary>
    /// Add a sample to the profile
    /// </summary>
    /// <param name="ISample"></param>
    public void AddSample(ISSProfileSample ISample)
    {
      m_SoundSpeedProfileSamples.Add(ISample);
    }


    /// <summary>
    /// Add a sample to the profile
    /// </summary>
    /// <param name="dDepth"></param>
    /// <param name="dSoundSpeed"></param>
    /// <param name="dSalinity"></param>
    /// <param name="dTemp"></param>
    public void AddSample(double dDepth, double dSoundSpeed, double dSalinity, double dTemp)
    {
      AddSample(new SoundSpeedProfileSample(dDepth, dSoundSpeed, dSalinity, dTemp));
    }
   
    /// <summary>
    /// Writes a SSP Profile out to a file in SSP format
    /// </summary>
    /// <param name="sFilePath"></param>
    /// <returns>success</returns>
    public bool Save(string sFilePath)
    {
      bool bResult = false;
      try
      {
        using (FileStream fsSSP          = new FileStream(sFilePath, FileMode.Create))
        using (StreamWriter swSSP        = new StreamWriter(fsSSP))
        {

        foreach (string sLine in m_Header)
        {
          swSSP.WriteLine(sLine);
        }

        foreach (ISSProfileSample sample in this.m_SoundSpeedProfileSamples)
        {
          swSSP.WriteLine(string.Format("   {0}  {1}  {2}  {3}", sample.Depth.ToString(CultureInfo.InvariantCulture),sample.SoundSpeed.ToString(CultureInfo.InvariantCulture),sample.Salinity.ToString(CultureInfo.InvariantCulture),sample.Temperature.ToString(CultureInfo.InvariantCulture)));
        }

        swSSP.Close();
        bResult = true;
        }
      }
      catch (Exception except)
      {
        WindowsEvent.Log(except, "", 41002);
      }
      return(bResult);
    }

   
    /// <summary>
    /// Parses a line to find a couple of doubles.
    /// </summary>
    /// <param name="sLine"></param>
    /// <returns></returns>
    private List<double> ScanForDoubles(string sLine, string sDelim)
    {
      try
      {
        sLine = " " + sLine + sDelim;
        Regex regxDoubles = new Regex(@"^(?:\s*(-?[0-9]+(?:\.[0-9]*)?)\s*" + sDelim + @"\s*)+$", RegexOptions.Singleline);
        Match m = regxDoubles.Match(sLine);
        if (m.Success)
        {
          List<double> result = new List<double>();

          // Extract the capture group (group 1)
          Group g1 = m.Groups[1];
          foreach (var i in g1.Captures)
          {
            double dvalue           = Convert.ToDouble(i.ToString(), CultureInfo.InvariantCulture);
            result.Add(dvalue);
          }
          return result;
        }
        return null;
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Replaces any funny irregularities found in a profile line:
    /// tabs to spaces.
    /// preceding and following whitespace.
    /// </summary>
    /// <param name="sLine"></param>
    private void NormalizeLine(ref string sLine)
    {
      sLine     = sLine.Trim();
      sLine     = sLine.Replace("\t", "   ");
      sLine     = sLine.Replace(" ", "   ");
    }

    /// <summary>
    /// Load a file which will produce a sound speed profile.
    /// </summary>
    /// <param name="sFileName"></param>
    /// <returns></returns>
    public bool Load(string sFileName, out string status)
    {

      FileName            = Path.GetFileName(sFileName);

      bool bRetVal        = false;
      List<string> lines  = new List<string>();

      StreamReader sr     = null;

      try
      {
        sr = new StreamReader(new FileStream(sFileName, FileMode.Open, FileAccess.Read, FileShare.Read));
        string sLine = null;
        while ((sLine = sr.ReadLine()) != null)
        {
          lines.Add(sLine);
        }
        status = "OK";
        bRetVal = true;
      }
      catch (Exception except)
      {
        status = except.ToString();
        bRetVal = false;
      }
      finally
      {
        if (null != sr)
        {
          sr.Close();
        }
      }
      if (!bRetVal)
      {
        return (false);
      }
      if (lines.Count == 0)
      {
        status = "File is Empty";
        return (false);
      }
      if (lines.Count < 7)
      {
        status = "Not enough lines in file";
        return (false);
      }

     

      // Load the header - not really necessary since not processed in anyway but might be in the future
      Header.Clear();
      for (int i = 0; i < LINES_IN_HEADER; i++)
      {
        Header.Add(lines[i]);
      }

      // Now do the profile 
      List<ISSProfileSample> samples = new List<ISSProfileSample>();
      for (int j = SoundSpeedProfile.LINES_IN_HEADER; j < lines.Count; j++)
      {
        string sLine = lines[j];
        NormalizeLine(ref sLine);

        if (sLine.Contains("*") || sLine.Contains(":") || sLine.Length == 0)
        {
          continue;
        }

        List<double> doubles = ScanForDoubles(sLine, " ");
        if (doubles == null)
        {
          status = "Invalid characters at line " + (j + 1);
          return (false);
        }
       
        if (doubles.Count < 2) // Depth | Sound Speed
        {
          status = "Not enough columns at line " + (j + 1) + " (need at least 2)";
          return (false);
        }

        double dDepth = doubles[0];
        double dSnd = doubles[1];
        if (dDepth >= 0.0 && dDepth <= 15000.0/* 15,000 is the max depth for WRX */ && dSnd >= 1000.0 && dSnd <= 2000.0)
        {
          double dSalinity = 0;
          double dResidue = 0;
          if (doubles.Count >= 4)
          {
            dResidue = doubles[2];
            dSalinity = doubles[3];
          }
          else if (doubles.Count == 3) // if there are 3 use the residue, not the salinity
          {
            dResidue = doubles[2];
          }

          var sample = new SoundSpeedProfileSample(dDepth, dSnd, dResidue, dSalinity);
          if (!samples.Exists(iSSProfileSample => iSSProfileSample.Depth == dDepth))
          {
            samples.Add(sample);
          }
        }
        else
        {
          status = "Depth/Sound speed values are out of range at line " + (j + 1);
          return (false);
        }

      }

      m_SoundSpeedProfileSamples.Clear();
      m_SoundSpeedProfileSamples.AddRange(samples);
      return(true);
    }


    
  }
}
