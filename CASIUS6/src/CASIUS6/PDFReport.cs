/*
 * Builds a multi-page A4 PDF calibration report from a run's settings file, the starting and
 * estimated solver states, before and after percentile statistics, a string table of data and plot
 * bitmaps. GenerateReport stores every input in fields, draws the title block and then calls the
 * section writers in a fixed order. Each section writer fills a table and hands it to WriteTable,
 * and all of them share a vertical cursor (m_dCurrentY, in millimetres) and the current page.
 * WriteTable and AddPlot move that cursor and start new pages when space runs out. A final pass
 * stamps a footer on every collected page and writes the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Gios.Pdf;
using Ixmebex.Casius;
using Ixmebex.Helpers;



namespace CASIUS6
{
    /// <summary>
    /// Holds one report's layout state in fields, so an instance builds one report per
    /// GenerateReport call and the section writers only work after GenerateReport has set those
    /// fields.
    /// </summary>
    public class PDFReport
    {
        /// <summary>
        /// Source of the plot bitmaps, read only after all tables have been written.
        /// </summary>
        PlotsWindow m_plotsWindow;

        /// <summary>
        /// Shared fonts: regular 9 pt for table cells and page text, bold for table headers and
        /// labels, 11 pt bold for section headings and 24 pt bold for the title.
        /// </summary>
        readonly Font m_fontRegular = new Font("Arial", 9, System.Drawing.FontStyle.Regular);
        readonly Font m_fontBold = new Font("Arial", 9, System.Drawing.FontStyle.Bold);
        readonly Font m_fontSection = new Font("Arial", 11, System.Drawing.FontStyle.Bold);
        readonly Font m_fontTitle = new Font("Arial", 24, System.Drawing.FontStyle.Bold);
        /// <summary>
        /// Every page in creation order; the footer pass numbers pages from this list, so any code
        /// that calls NewPage must also add the page here or the page gets no footer and no
        /// SaveToDocument.
        /// </summary>
        private readonly List<PdfPage> m_pages = new List<PdfPage>();
        /// <summary>
        /// Vertical layout cursor in millimetres from the top of the sheet; each writer draws at
        /// this position and then moves it past what it drew.
        /// </summary>
        double m_dCurrentY = 0;
        PdfPage m_currentPage;

        /// <summary>
        /// Printable area in millimetres: left 20, top 20, width 170, height 257, so content ends
        /// at 277 on the 297 mm A4 sheet and the footer at 280 sits below it.
        /// </summary>
        readonly double m_dLeftOfPage = 20;
        readonly double m_dTopOfPage = 20;
        readonly double m_dHeightOfPage = 257;
        readonly double m_dWidthOfPage = 170;
        /// <summary>
        /// Points per millimetre (72 points per inch over 25.4 mm per inch, about 2.835); passed to
        /// SetScaleFactor so every PdfArea coordinate in this class is in millimetres.
        /// </summary>
        readonly double m_dScale = 72 / 25.4;
        Casius2XMLFile m_casiusData;
        /// <summary>
        /// Starting and estimated solver states; the results tables put each "Before" value next to
        /// its "Calculated" value for the same array index.
        /// </summary>
        Xstate m_xsStart, m_xsEst;

        /// <summary>
        /// Percentile distances per beacon, keyed by beacon UID; a beacon with no entry gets blank
        /// cells in that column.
        /// </summary>
        Dictionary<long, PosPercentiles> m_beforePercentiles;
        Dictionary<long, PosPercentiles> m_afterPercentiles;
        /// <summary>
        /// Data summary grid: row 0 holds headers, column 0 a row flag, column 1 the row label and
        /// columns 2 onward the values.
        /// </summary>
        String[,] m_dataTable;
        EngineSettings m_engineSettings;
        PdfDocument m_pdf;

        /// <summary>
        /// UTM zone string fixed by the first coordinate converted and reused for every later
        /// conversion in this report.
        /// </summary>
        string m_sZone;
        public PDFReport()
        {
        }

        /// <summary>
        /// Stores the inputs in fields before drawing anything, because every Add method reads them
        /// from there. Sections are laid out top to bottom through the shared cursor, plots follow
        /// the tables, and footers are added last so "n of total" is known. Any exception here
        /// skips SaveToFile, so no file is written, but each section method catches its own errors,
        /// which leaves that section partly drawn or missing while the rest of the report still
        /// goes out.
        /// </summary>
        public void GenerateReport(string sFilename, Casius2XMLFile casiusData, Xstate xsStart, Xstate xsEst, Dictionary<long, PosPercentiles> beforePercentiles, Dictionary<long, PosPercentiles> afterPercentiles, String[,] dataTableSnapshot, PlotsWindow plotsWindow, EngineSettings engineSettings)
        {
            try
            {
                m_plotsWindow = plotsWindow;

                m_xsEst = xsEst;
                m_xsStart = xsStart;
                m_beforePercentiles = beforePercentiles;
                m_afterPercentiles = afterPercentiles;
                m_dataTable = dataTableSnapshot;
                m_casiusData = casiusData;
                m_engineSettings = engineSettings;

                // The scale factor must be set before any PdfArea is made so that all later
                // coordinates are read as millimetres.
                m_pdf = new PdfDocument(PdfDocumentFormat.A4);
                m_pdf.SetScaleFactor(m_dScale);

                // The first page goes into m_pages straight away so it also gets a footer.
                PdfPage page = m_pdf.NewPage();
                m_pages.Add(page);

                // Title
                PdfArea area = new PdfArea(m_pdf, 20, 22, 120, 10);

                PdfTextArea textArea = new PdfTextArea(m_fontTitle, System.Drawing.Color.Black, area, 
                    ContentAlignment.MiddleCenter, "CASIUS Calibration Report");

                page.Add(textArea);

                // Ixmebex Logo
                var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("CASIUS6.ixmebex.png");
                // The logo is embedded in the assembly; if the resource is missing the header is
                // drawn without it.
                if (stream != null)
                using (stream)
                using (var image = new Bitmap(stream))
                {
                    PdfImage pdfImage = m_pdf.NewImage(image);
                    // Draws the logo at x 140 mm, y 20 mm, to the right of the title box (x 20 to
                    // 140).
                    page.Add(pdfImage, 140, 20, 650);
                }

                // Vessel
                area = new PdfArea(m_pdf, 20, 35, 30, 20);
                page.Add(new PdfTextArea(m_fontBold, System.Drawing.Color.Black, area, ContentAlignment.TopLeft, "Vessel:"));
                area = new PdfArea(m_pdf, 32, 35, 100, 20);
                page.Add(new PdfTextArea(m_fontRegular, System.Drawing.Color.Black, area, ContentAlignment.TopLeft, casiusData.Settings.VesselName));

                // Date/Time
                CommonTime minTime = GetMinTime(casiusData); 
                // The date shown is the earliest start time among the data sets in use, from
                // GetMinTime; if none is in use this is CommonTime.MaxValue.
                area = new PdfArea(m_pdf, 130, 35, 30, 20);
                page.Add(new PdfTextArea(m_fontBold, System.Drawing.Color.Black, area, ContentAlignment.TopLeft, "Date/Time:"));
                area = new PdfArea(m_pdf, 148, 35, 42, 20);
                page.Add(new PdfTextArea(m_fontRegular, System.Drawing.Color.Black, area, ContentAlignment.TopLeft, minTime.DateTime.ToLongDateString() + " " + minTime.DateTime.ToLongTimeString()));

                // Comments
                area = new PdfArea(m_pdf, 20, 39, 170, 20);
                page.Add(new PdfTextArea(m_fontRegular, System.Drawing.Color.Black, area, ContentAlignment.TopLeft, casiusData.Settings.Comments));

                // The header block ends above 51 mm, so the first table starts there on the first
                // page.
                m_dCurrentY = 51;
                m_currentPage = page;

                // Parameters
                AddTransceiverSettings();
                // 3 mm of space between sections; the order of these calls is the order the
                // sections appear in the PDF.
                m_dCurrentY+=3;
                AddGNSSSettings();
                m_dCurrentY+=3;
                AddAHRSSettings();
                m_dCurrentY+=3;
                AddBeaconSettings();
                m_dCurrentY +=3;
                AddSoundSpeedSettings();
                m_dCurrentY += 3;
                AddBeaconResults();
                m_dCurrentY +=3;
                AddTransceiverResults();
                m_dCurrentY +=3;
                AddSummaryStatsResults();
                m_dCurrentY +=3;
                AddEngineSettings();
                m_dCurrentY += 3;
                AddDataTableResults();

                // Plots
                var gnssPlot = m_plotsWindow.GetGNSSPlotImage();
                // A null bitmap is skipped inside AddPlot, so a missing plot leaves no gap.
                AddPlot(gnssPlot);

                var transBackBeforePlots = m_plotsWindow.GetBackplotBeforeImages();
                var transBackAfterPlots = m_plotsWindow.GetBackplotAfterImages();
                var transCloudBeforePlots = m_plotsWindow.GetCloudBeforeImages();
                var transCloudAfterPlots = m_plotsWindow.GetCloudAfterImages();

                // For each transceiver key in the before-backplot set, its four plots go in a
                // fixed order: backplot before, cloud before, backplot after, cloud after. The
                // other three dictionaries are indexed by the same key, so a key present only in
                // the first one throws and ends GenerateReport before the save.
                foreach (var kvp in transBackBeforePlots)
                {
                    AddPlot(kvp.Value);
                    AddPlot(transCloudBeforePlots[kvp.Key]);
                    AddPlot(transBackAfterPlots[kvp.Key]);
                    AddPlot(transCloudAfterPlots[kvp.Key]);
                }

                // Footer pass runs only after all content is placed, because m_pages.Count must be
                // final for the "n of total" text.
                int nPage = 1;
                // The time is taken once in UTC so every page shows the same stamp.
                DateTime now = DateTime.UtcNow;
                // Each page receives the three footer items at y 280 mm: time on the left, page
                // count in the middle and assembly version on the right.
                foreach (PdfPage pdfPage in m_pages)
                {
                    // Date/Time
                    area = new PdfArea(m_pdf, 20, 280, 70, 10);
                    pdfPage.Add(new PdfTextArea(m_fontRegular, System.Drawing.Color.Black, area, ContentAlignment.MiddleLeft, now.ToLongDateString() + " " + now.ToLongTimeString()));

                    // Page Count
                    area = new PdfArea(m_pdf, 90, 280, 30, 10);
                    // With three pages this prints "1 of 3", "2 of 3" and "3 of 3".
                    pdfPage.Add(new PdfTextArea(m_fontRegular, System.Drawing.Color.Black, area, ContentAlignment.MiddleCenter, nPage.ToString() + " of " + m_pages.Count.ToString()));

                    // Version
                    area = new PdfArea(m_pdf, 120, 280, 70, 10);
                    string strVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    pdfPage.Add(new PdfTextArea(m_fontRegular, System.Drawing.Color.Black, area, ContentAlignment.MiddleRight, "Version " + strVersion));

                    // Each page is committed to the document exactly once, after its footer, so
                    // nothing can be added to a page after this.
                    pdfPage.SaveToDocument();
                    nPage++;
                }

                // Only reached when every step above finished without throwing.
                m_pdf.SaveToFile(sFilename);
            }
            catch (Exception ex)
            {
                // A failure is logged to the Windows event log instead of being rethrown, so the
                // caller gets no exception and no file.
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CC4);
            }
        }

        /// <summary>
        /// Writes the solver settings as two one-row tables, the first with the "Engine Settings:"
        /// heading and the second, with no heading, directly below it after a 2 mm gap.
        /// </summary>
        private void AddEngineSettings()
        {
            try
            {
                // Engine Settings Table
                int nNumColumns = 6;
                int nNumRows = 1;

                // Create the tables
                PdfTable configurationTable = CreateTable(nNumRows, nNumColumns);
                configurationTable.HeadersRow[0].SetContent("Mode");
                configurationTable.HeadersRow[1].SetContent("Max\nIterations");
                configurationTable.HeadersRow[2].SetContent("Convergence\nThreshold");
                configurationTable.HeadersRow[3].SetContent("MAD\nThreshold");
                configurationTable.HeadersRow[4].SetContent("Deweight\nAngle");
                configurationTable.HeadersRow[5].SetContent("Height\nCorrection");
                // nNumRows is reused here as the index of the single data row (0).
                nNumRows = 0;

                configurationTable.Cell(nNumRows, 0).SetContent(EnumSupport.GetDescriptionAttributeFromEnumValue(m_engineSettings.m_Mode));
                configurationTable.Cell(nNumRows, 1).SetContent(m_engineSettings.m_Max_Iterations);
                configurationTable.Cell(nNumRows, 2).SetContent(m_engineSettings.m_Conv_Threshold.ToString("F6"));
                configurationTable.Cell(nNumRows, 3).SetContent(m_engineSettings.m_MAD_Threshold.ToString("F1"));
                configurationTable.Cell(nNumRows, 4).SetContent(m_engineSettings.m_DeWeightAngle.ToString("F0"));

                // Height correction text comes from two flags: fix_gps_height with tide_aiding
                // gives "Tidal Model", fix_gps_height alone gives "No Correction", tide_aiding
                // alone gives "Tide & GNSS" and neither gives "GNSS Height".
                string sHeight;
                if (m_engineSettings.m_fix_gps_height)
                {
                    if (m_engineSettings.m_tide_aiding)
                    {
                        sHeight = "Tidal Model";
                    }
                    else
                    {
                        sHeight = "No Correction";
                    }
                }
                else
                {
                    if (m_engineSettings.m_tide_aiding)
                    {
                        sHeight = "Tide & GNSS";
                    }
                    else
                    {
                        sHeight = "GNSS Height";
                    }
                }
                configurationTable.Cell(nNumRows, 5).SetContent(sHeight);

                // WriteTable moves m_dCurrentY to the bottom of this table, which the 2 mm gap
                // below builds on.
                WriteTable(configurationTable, "Engine Settings:");

                m_dCurrentY+=2;

                // Configuration Table
                nNumColumns = 5;
                nNumRows = 1;

                // Create the table
                PdfTable configurationTable2 = CreateTable(nNumRows, nNumColumns);
                configurationTable2.HeadersRow[0].SetContent("Exclude\nOutliers");
                configurationTable2.HeadersRow[1].SetContent("Use Priors");
                configurationTable2.HeadersRow[2].SetContent("Estimate\nHeight Offset");
                configurationTable2.HeadersRow[3].SetContent("Seperate Box-In &\nAttitude Calculations");
                configurationTable2.HeadersRow[4].SetContent("Refraction\nCorrect");

                nNumRows = 0;
                configurationTable2.Cell(nNumRows, 0).SetContent((m_engineSettings.m_ExcludeOutlier ? "Yes" : "No"));
                configurationTable2.Cell(nNumRows, 1).SetContent((m_engineSettings.m_use_priors ? "Yes" : "No"));
                configurationTable2.Cell(nNumRows, 2).SetContent((m_engineSettings.m_est_height_offset ? "Yes" : "No"));
                configurationTable2.Cell(nNumRows, 3).SetContent((m_engineSettings.m_two_step ? "Yes" : "No"));
                configurationTable2.Cell(nNumRows, 4).SetContent((m_engineSettings.m_refraction_correct ? "Yes" : "No"));
                // The empty heading makes WriteTable leave no 7 mm heading gap, so this table
                // reads as a continuation of the one above.
                WriteTable(configurationTable2, "");

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CC5);
            }
        }

        /// <summary>
        /// Writes the solve statistics as one row, or as two rows (box-in and attitude calibration)
        /// when a second stage ran.
        /// </summary>
        private void AddSummaryStatsResults()
        {
            try
            {
                CasiusResult calcRes = m_xsEst.m_result;

                int nNumRows = 2;
                // A zero iteration count for the second stage means it did not run, giving one row
                // and 5 columns; otherwise 2 rows and 6 columns, the extra first column holding
                // the row labels.
                if (calcRes.m_NumIter[1] == 0)
                {
                    nNumRows = 1;
                }
                // Calculated Results Table
                int nNumColumns = 5 + (nNumRows - 1);

                // Create the tables
                PdfTable calculatedResultsTable = CreateTable(nNumRows, nNumColumns);

                // Column offset for the data columns: 0 with one row, 1 when the label column is
                // present.
                int nAdjIndex = nNumRows - 1;

                // Only the two-row layout gets the shaded label column and the blank header above
                // it.
                if (nNumRows == 2)
                {
                    calculatedResultsTable.HeadersRow[0].SetContent("");
                    calculatedResultsTable.Columns[0].SetColors(System.Drawing.Color.Black, System.Drawing.Color.Gainsboro);
                }


                calculatedResultsTable.HeadersRow[nAdjIndex + 0].SetContent("Range\nRMS");
                calculatedResultsTable.HeadersRow[nAdjIndex + 1].SetContent("Direction Cosine\nRMS");
                calculatedResultsTable.HeadersRow[nAdjIndex + 2].SetContent("Observations");
                calculatedResultsTable.HeadersRow[nAdjIndex + 3].SetContent("Excluded");
                calculatedResultsTable.HeadersRow[nAdjIndex + 4].SetContent("Iterations");

                for (int i = 0; i < nNumRows; ++i)
                {
                    // Meaning
                    if (nNumRows == 2)
                    {
                        if (i == 0)
                        {
                            calculatedResultsTable.Cell(i, 0).SetContent("Box-in");
                        }
                        else
                        {
                            calculatedResultsTable.Cell(i, 0).SetContent("Attitude\nCalibration");
                        }
                    }

                    // RMS Values
                    if (i == 0)
                    {
                        // Range RMS goes only in the first row; in the two-row layout the attitude
                        // row leaves this cell blank.
                        calculatedResultsTable.Cell(i, nAdjIndex + 0).SetContent(calcRes.m_yTwtRms.ToString("F3") + "m");
                    }
                    // Direction cosine RMS goes only in the last row, so with one row both RMS
                    // values share row 0.
                    if (i + 1 == nNumRows)
                    {
                        calculatedResultsTable.Cell(i, nAdjIndex + 1).SetContent(calcRes.m_LMRms.ToString("F4"));
                    }

                    // Observations
                    calculatedResultsTable.Cell(i, nAdjIndex + 2).SetContent(calcRes.m_NumObs[i].ToString());

                    // Excludeds
                    calculatedResultsTable.Cell(i, nAdjIndex + 3).SetContent(calcRes.m_NumExcl[i].ToString());

                    // Iterations
                    if (calcRes.m_ConvergenceFlag[i])  // Convergence Flag
                    {
                        // A converged stage shows its iteration count; an unconverged one shows
                        // "Not Converged" in bold red in the same cell.
                        calculatedResultsTable.Cell(i, nAdjIndex + 4).SetContent(calcRes.m_NumIter[i].ToString());
                    }
                    else
                    {
                        calculatedResultsTable.Cell(i, nAdjIndex + 4).SetContent("Not Converged");
                        calculatedResultsTable.Cell(i, nAdjIndex + 4).SetForegroundColor(System.Drawing.Color.Red);
                        calculatedResultsTable.Cell(i, nAdjIndex + 4).SetFont(m_fontBold);
                    }
                }

                WriteTable(calculatedResultsTable, "Summary Stats:");
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CC6);
            }
        }


        /// <summary>
        /// Places one plot image at the left margin and moves the cursor 127 mm down; a null bitmap
        /// is ignored.
        /// </summary>
        private void AddPlot(Bitmap plot)
        {
            try
            {
                if (plot == null)
                    return;

                // A new page is started once the cursor is past 148 mm. From the top (20) the
                // first plot goes at 20 and the cursor moves to 147, the second goes at 147 and
                // the cursor moves to 274, and the third starts a new page, so each page holds at
                // most two plots.
                if (m_dCurrentY > 148)
                {
                    ThrowPage();
                }

                PdfImage pdfImage = m_pdf.NewImage(plot);
                // The fourth Add argument comes from the bitmap's pixel width; for example a
                // 1338-pixel plot gives about 199.9.
                double dWidth = plot.Width / 6.692913385826772;
                m_currentPage.Add(pdfImage, 20, m_dCurrentY, dWidth);

                // The 127 mm step is fixed and does not depend on the image's drawn height.
                m_dCurrentY += 127;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CC7);
            }
        }

        /// <summary>
        /// Splits the data grid into side-by-side chunks of columns, each written as its own table
        /// under a "Data Summary:" heading, and repeats the row label column in every chunk.
        /// </summary>
        private void AddDataTableResults()
        {
            try
            {
                // Row 0 of the grid is the header row, so the table has one row fewer than the
                // grid.
                int nNumRows = m_dataTable.GetLength(0) - 1;
                // Columns 0 (flag) and 1 (label) are not value columns, so two fewer value columns
                // are split into chunks.
                int nNumCols = m_dataTable.GetLength(1) - 2;
                int nCurCol = 0;
                while (nCurCol < nNumCols)
                {
                    // The first chunk takes 5 value columns and later chunks take 7, capped by
                    // what remains; with 14 value columns the chunks are 5, 7 and 2.
                    int nNumIter = 7;
                    if (nCurCol == 0)
                    {
                        nNumIter = 5;
                    }
                    // The Convert.ToInt32 calls act on ints already, so this is an ordinary
                    // minimum of the two counts.
                    nNumIter = Math.Min(Convert.ToInt32(nNumIter), Convert.ToInt32(nNumCols - nCurCol));

                    // Create the tables
                    PdfTable dataTable = CreateTable(nNumRows, nNumIter + 1);

                    // Relative column widths: 40 for the label column and 20 for each value
                    // column, with the first two value columns of the first chunk widened to 40.
                    int[] nWidhts = new int[nNumIter + 1];
                    for (int i = 0; i < nNumIter + 1; ++i)
                        nWidhts[i] = 20;
                    // A full first chunk totals 40+40+40+20×3 = 180 and a full later chunk totals
                    // 40+20×7 = 180, which is the width that fills the 170 mm page width.
                    nWidhts[0] = 40;
                    if (nCurCol == 0)
                    {
                        nWidhts[1] = 40;
                        nWidhts[2] = 40;
                    }
                    // The total sets the drawn width at 170×total/180, so a 20-unit column has the
                    // same physical width in every chunk; a last chunk of 2 value columns totals
                    // 80 and is drawn about 75.6 mm wide.
                    int nTotalWidth = 0;
                    for (int i = 0; i < nNumIter + 1; ++i)
                    {
                        nTotalWidth += nWidhts[i];

                    }
                    dataTable.SetColumnsWidth(nWidhts);

                    // The grid's header for the label column heads column 0 of every chunk.
                    dataTable.HeadersRow[0].SetContent((m_dataTable[0, 1]));
                    for (int j = 0; j < nNumRows; ++j)
                    {
                        // Rows whose flag column is exactly "N" get a dim grey background so they
                        // stand out from the other rows.
                        if (m_dataTable[j + 1, 0] == "N")
                        {
                            dataTable.Rows[j].SetColors(System.Drawing.Color.Black, System.Drawing.Color.DimGray);
                        }
                        dataTable.Cell(j, 0).SetContent(m_dataTable[j + 1, 1]);
                    }

                    for (int i = 0; i < nNumIter; ++i)
                    {
                        // Chunk column i+1 takes grid column nCurCol+i+2, skipping the flag and
                        // label columns; in the second chunk (nCurCol 5) table column 1 shows grid
                        // column 7.
                        dataTable.HeadersRow[i + 1].SetContent(m_dataTable[0, nCurCol + i + 2]);

                        for (int j = 0; j < nNumRows; ++j)
                        {
                            dataTable.Cell(j, i + 1).SetContent(m_dataTable[j + 1, nCurCol + i + 2]);
                        }
                    }

                    // The cursor moves before WriteTable, but WriteTable does not use it, so only
                    // the next loop pass sees the new value.
                    nCurCol += nNumIter;

                    // Every chunk repeats the section heading and gets 2 mm of space after it.
                    WriteTable(dataTable, "Data Summary:", (m_dWidthOfPage * nTotalWidth) / 180.0);
                    m_dCurrentY += 2;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CC8);
            }
        }

        /// <summary>
        /// Writes a 2×4 table of sound speed and its error: surface and initial average from the
        /// settings, computed average from the estimated state.
        /// </summary>
        private void AddSoundSpeedSettings()
        {
            try
            {
                // Sound Speed Table
                int nNumColumns = 4;
                int nNumRows = 2;

                // Create the tables
                PdfTable calculatedResultsTable  = CreateTable(nNumRows, nNumColumns);

                // Headers
                calculatedResultsTable.Columns[0].SetColors(System.Drawing.Color.Black, System.Drawing.Color.Gainsboro);
                calculatedResultsTable.HeadersRow[1].SetContent("Surface");
                calculatedResultsTable.HeadersRow[2].SetContent("Average (Initial)");
                calculatedResultsTable.HeadersRow[3].SetContent("Average (Computed)");

                calculatedResultsTable.Cell(0, 0).SetContent("Sound Speed");
                // The computed column always comes from the estimated state, whichever settings
                // source fills the other columns.
                calculatedResultsTable.Cell(0, 3).SetContent(m_xsEst.m_SoS.ToString("F1") + "m/s");

                calculatedResultsTable.Cell(1, 0).SetContent("Error");
                calculatedResultsTable.Cell(1, 3).SetContent(m_xsEst.m_Sigmas.m_SoSSig.ToString("F1") + "m/s");

                // With automatic sound speed on, the "Auto" values fill the surface and
                // initial-average cells; otherwise the manually entered values do.
                if (m_casiusData.SoundSpeed.UseAutoSoundSpeed)
                {
                    calculatedResultsTable.Cell(0, 1).SetContent(m_casiusData.SoundSpeed.SurfaceSoundSpeedAuto.ToString("F1") + "m/s");
                    calculatedResultsTable.Cell(0, 2).SetContent(m_casiusData.SoundSpeed.AverageSoundSpeedAuto.ToString("F1") + "m/s");
                    calculatedResultsTable.Cell(1, 1).SetContent(m_casiusData.SoundSpeed.SurfaceSoundSpeedErrorAuto.ToString("F1") + "m/s");
                    calculatedResultsTable.Cell(1, 2).SetContent(m_casiusData.SoundSpeed.AverageSoundSpeedErrorAuto.ToString("F1") + "m/s");
                }
                else
                {
                    calculatedResultsTable.Cell(0, 1).SetContent(m_casiusData.SoundSpeed.SurfaceSoundSpeed.ToString("F1") + "m/s");
                    calculatedResultsTable.Cell(0, 2).SetContent(m_casiusData.SoundSpeed.AverageSoundSpeed.ToString("F1") + "m/s");
                    calculatedResultsTable.Cell(1, 1).SetContent(m_casiusData.SoundSpeed.SurfaceSoundSpeedError.ToString("F1") + "m/s");
                    calculatedResultsTable.Cell(1, 2).SetContent(m_casiusData.SoundSpeed.AverageSoundSpeedError.ToString("F1") + "m/s");

                }
                WriteTable(calculatedResultsTable, "Sound Speed:");
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CC9);
            }
        }

        /// <summary>
        /// Writes one offset result table for each transceiver that sits at the same index with the
        /// same UID in both the starting and the estimated state and is found in the settings.
        /// </summary>
        private void AddTransceiverResults()
        {
            try
            {
                // The first selected GNSS antenna is used for the lever arm added to every
                // transceiver's offsets; it stays null if none is selected.
                Casius2XMLFileGNSSs selectedGnss = null;
                foreach (var gnss in m_casiusData.GNSSs)
                {
                    if (gnss.Selected)
                    {
                        selectedGnss = gnss;
                        break;
                    }
                }

                // Only indices present in both UID arrays are used, so a shorter estimated array
                // cuts the list short.
                for (int i = 0; i < m_xsStart.m_UidUsbl.Length; ++i)
                {
                    // The same UID at the same index is required because TransceiverResultTable
                    // reads both states with this one index.
                    if ((m_xsEst.m_UidUsbl.Length > i) && (m_xsStart.m_UidUsbl[i] == m_xsEst.m_UidUsbl[i]))
                    {
                        var tcvr = m_casiusData.GetTransceiver(m_xsStart.m_UidUsbl[i]);
                        if (tcvr != null)
                        {
                            TransceiverResultTable(i, selectedGnss, "Transceiver '" + tcvr.Name + "' Result:", m_xsStart.m_UidUsbl[i]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CCA);
            }
        }

        /// <summary>
        /// Writes a 3×7 table for one transceiver (before, calculated and accuracy rows) with lever
        /// arm offsets in metres and mounting angles in degrees, all read at the given array index.
        /// </summary>
        private void TransceiverResultTable(int index, Casius2XMLFileGNSSs selectedGnss, string sHeader, long nTcvrUid)
        {
            try
            {
                // Calculated Results Table
                int nNumColumns = 7;
                int nNumRows = 3;

                // Create the tables
                PdfTable calculatedResultsTable = CreateTable(nNumRows, nNumColumns);

                // Headers
                calculatedResultsTable.HeadersRow[0].SetContent("");
                calculatedResultsTable.HeadersRow[1].SetContent("Transceiver\n Starboard\n Offset");
                calculatedResultsTable.HeadersRow[2].SetContent("Transceiver\n Forward\n Offset");
                calculatedResultsTable.HeadersRow[3].SetContent("Transceiver\n Depth\n Offset");
                calculatedResultsTable.HeadersRow[4].SetContent("Transceiver\n Pitch\n Offset");
                calculatedResultsTable.HeadersRow[5].SetContent("Transceiver\n Roll\n Offset");
                calculatedResultsTable.HeadersRow[6].SetContent("Transceiver\n Heading\n Offset");

                // First Column
                calculatedResultsTable.Columns[0].SetColors(System.Drawing.Color.Black, System.Drawing.Color.Gainsboro);

                // Relative widths: a wider label column (30) and six equal value columns (20).
                int[] nWidths = { 30, 20, 20, 20, 20, 20, 20 };
                calculatedResultsTable.SetColumnsWidth(nWidths);

                // Calculations
                const double c_RadiansToDegrees = 360 / (Math.PI * 2);

                // Before
                calculatedResultsTable.Cell(0, 0).SetContent("Before");
                // Offset rows of m_Gps2UsblOffsetFSD are read as forward 0, starboard 1 and depth
                // 2, and the GNSS antenna's offset is added to give a value relative to the vessel
                // reference; a forward state offset of 2.0 with an antenna forward offset of 1.5
                // shows as "3.500m".
                calculatedResultsTable.Cell(0, 1).SetContent((m_xsStart.m_Gps2UsblOffsetFSD[1, index] + selectedGnss.StarboardOffset).ToString("F3") + "m");
                calculatedResultsTable.Cell(0, 2).SetContent((m_xsStart.m_Gps2UsblOffsetFSD[0, index] + selectedGnss.ForwardOffset).ToString("F3") + "m");
                // The depth offset subtracts the antenna's height offset instead of adding it,
                // because depth and height point in opposite directions; 1.2 with a height offset
                // of 3.0 shows as "-1.800m".
                calculatedResultsTable.Cell(0, 3).SetContent((m_xsStart.m_Gps2UsblOffsetFSD[2, index] - selectedGnss.HeightOffset).ToString("F3") + "m");
                // Angles are stored in radians and multiplied by 180/π; 0.01 rad is shown as
                // "0.57°".
                calculatedResultsTable.Cell(0, 4).SetContent((m_xsStart.CasiusPitchRollHeading[index][0] * c_RadiansToDegrees).ToString("F2") + "°");
                calculatedResultsTable.Cell(0, 5).SetContent((m_xsStart.CasiusPitchRollHeading[index][1] * c_RadiansToDegrees).ToString("F2") + "°");
                calculatedResultsTable.Cell(0, 6).SetContent((m_xsStart.CasiusPitchRollHeading[index][2] * c_RadiansToDegrees).ToString("F2") + "°");

                // Calculated
                calculatedResultsTable.Cell(1, 0).SetContent("Calculated");
                calculatedResultsTable.Cell(1, 1).SetContent((m_xsEst.m_Gps2UsblOffsetFSD[1, index] + selectedGnss.StarboardOffset).ToString("F3") + "m");
                calculatedResultsTable.Cell(1, 2).SetContent((m_xsEst.m_Gps2UsblOffsetFSD[0, index] + selectedGnss.ForwardOffset).ToString("F3") + "m");
                calculatedResultsTable.Cell(1, 3).SetContent((m_xsEst.m_Gps2UsblOffsetFSD[2, index] - selectedGnss.HeightOffset).ToString("F3") + "m");
                calculatedResultsTable.Cell(1, 4).SetContent((m_xsEst.CasiusPitchRollHeading[index][0] * c_RadiansToDegrees).ToString("F2") + "°");
                calculatedResultsTable.Cell(1, 5).SetContent((m_xsEst.CasiusPitchRollHeading[index][1] * c_RadiansToDegrees).ToString("F2") + "°");
                calculatedResultsTable.Cell(1, 6).SetContent((m_xsEst.CasiusPitchRollHeading[index][2] * c_RadiansToDegrees).ToString("F2") + "°");
                // The calculated pitch, roll and heading cells are emphasised with a thicker
                // border and bold red text, the only highlighted values in the table.
                calculatedResultsTable.CellRange(1, 4, 1, 6).SetCellBorderWidth(2.5, -2);
                calculatedResultsTable.CellRange(1, 4, 1, 6).SetForegroundColor(System.Drawing.Color.Red);
                calculatedResultsTable.CellRange(1, 4, 1, 6).SetFont(m_fontBold);

                // Calculated Accuracy
                calculatedResultsTable.Cell(2, 0).SetContent("Calculated Accuracy");
                // Accuracy offsets are shown without the GNSS lever arm because they are sigmas,
                // using the same forward, starboard, depth row order as the offsets.
                calculatedResultsTable.Cell(2, 1).SetContent(m_xsEst.m_Sigmas.m_UsblOffsetFSD[1, index].ToString("F3") + "m");
                calculatedResultsTable.Cell(2, 2).SetContent(m_xsEst.m_Sigmas.m_UsblOffsetFSD[0, index].ToString("F3") + "m");
                calculatedResultsTable.Cell(2, 3).SetContent(m_xsEst.m_Sigmas.m_UsblOffsetFSD[2, index].ToString("F3") + "m");
                // The pitch, roll and heading accuracy columns read the Beta, Alpha and Gamma
                // sigmas in that order.
                calculatedResultsTable.Cell(2, 4).SetContent((m_xsEst.m_Sigmas.m_BetaSig[index] * c_RadiansToDegrees).ToString("F2") + "°");
                calculatedResultsTable.Cell(2, 5).SetContent((m_xsEst.m_Sigmas.m_AlphaSig[index] * c_RadiansToDegrees).ToString("F2") + "°");
                calculatedResultsTable.Cell(2, 6).SetContent((m_xsEst.m_Sigmas.m_GammaSig[index] * c_RadiansToDegrees).ToString("F2") + "°");

                WriteTable(calculatedResultsTable, sHeader);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CCB);
            }
        }

        /// <summary>
        /// For each beacon with the same UID at the same index in both states and found in the
        /// settings, writes a position table and then, 5 mm lower, its percentile table.
        /// </summary>
        private void AddBeaconResults()
        {
            try
            {
                for (int i = 0; i < m_xsStart.m_UidBea.Length; ++i)
                {
                    // Same index and UID matching as for transceivers, because both beacon tables
                    // read the states by this index.
                    if ((m_xsEst.m_UidBea.Length > i) && (m_xsStart.m_UidBea[i] == m_xsEst.m_UidBea[i]))
                    {
                        var bea = m_casiusData.GetBeacon(m_xsStart.m_UidBea[i]);
                        if (bea != null)
                        {
                            BeaconPositionTable(i, "Beacon " + bea.Name + " Result:");
                            // The statistics table is passed an empty heading, so it has no 7 mm
                            // heading gap and this 5 mm gap alone separates the two tables.
                            m_dCurrentY += 5;
                            BeaconStatsTable(i, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CCC);
            }
        }

        /// <summary>
        /// Writes the beacon's percentile distances before and after calibration, both in metres
        /// and as a percentage of the estimated beacon depth.
        /// </summary>
        private void BeaconStatsTable(int index, string sHeader)
        {
            try
            {
                // Calculated Results Table
                int nNumColumns = 5;
                int nNumRows = 5;

                // Create the table
                PdfTable calculatedResultsTable = CreateTable(nNumRows, nNumColumns);

                // Headers
                calculatedResultsTable.HeadersRow[1].SetContent("Before CASIUS\n (distance)");
                calculatedResultsTable.HeadersRow[2].SetContent("After CASIUS\n (distance)");
                calculatedResultsTable.HeadersRow[3].SetContent("Before CASIUS\n (% depth)");
                calculatedResultsTable.HeadersRow[4].SetContent("After CASIUS\n (% depth)");

                // First Column
                calculatedResultsTable.Columns[0].SetColors(System.Drawing.Color.Black, System.Drawing.Color.Gainsboro);

                int[] nWidths = { 50, 20, 20, 20, 20 };
                calculatedResultsTable.SetColumnsWidth(nWidths);
                calculatedResultsTable.Cell(0, 0).SetContent("39.4% Beacon Positions (1 sigma)");
                calculatedResultsTable.Cell(1, 0).SetContent("50.0% Beacon Positions (CEP)");
                calculatedResultsTable.Cell(2, 0).SetContent("63.2% Beacon Positions (1 Drms)");
                calculatedResultsTable.Cell(3, 0).SetContent("86.5% Beacon Positions (2 sigma)");
                calculatedResultsTable.Cell(4, 0).SetContent("95.0% Beacon Positions");

                // The UID comes from the starting state at this index, which AddBeaconResults has
                // already matched against the estimated state.
                long nBeaconUid = m_xsStart.m_UidBea[index];
                // Depth is the absolute value of the estimated height, so the percentage columns
                // use this one depth for both before and after.
                double dBeaconDepth = Math.Abs(m_xsEst.m_BPosLLH[2, index]);
                PosPercentiles beforeStats;
                // If the beacon has no "before" entry, columns 1 and 3 stay blank; the percentage
                // is 100×distance/depth, so 1.20 m at 400 m depth shows as "0.30".
                if (m_beforePercentiles.TryGetValue(nBeaconUid, out beforeStats))
                {
                    // Before Stats
                    calculatedResultsTable.Cell(0, 1).SetContent(beforeStats.m_pct39p4.ToString("F2") + "m");
                    calculatedResultsTable.Cell(1, 1).SetContent(beforeStats.m_pct50p0.ToString("F2") + "m");
                    calculatedResultsTable.Cell(2, 1).SetContent(beforeStats.m_pct63p2.ToString("F2") + "m");
                    calculatedResultsTable.Cell(3, 1).SetContent(beforeStats.m_pct86p5.ToString("F2") + "m");
                    calculatedResultsTable.Cell(4, 1).SetContent(beforeStats.m_pct95p0.ToString("F2") + "m");

                    // Before Depth
                    calculatedResultsTable.Cell(0, 3).SetContent((100 * beforeStats.m_pct39p4 / dBeaconDepth).ToString("F2"));
                    calculatedResultsTable.Cell(1, 3).SetContent((100 * beforeStats.m_pct50p0 / dBeaconDepth).ToString("F2"));
                    calculatedResultsTable.Cell(2, 3).SetContent((100 * beforeStats.m_pct63p2 / dBeaconDepth).ToString("F2"));
                    calculatedResultsTable.Cell(3, 3).SetContent((100 * beforeStats.m_pct86p5 / dBeaconDepth).ToString("F2"));
                    calculatedResultsTable.Cell(4, 3).SetContent((100 * beforeStats.m_pct95p0 / dBeaconDepth).ToString("F2"));
                }

                PosPercentiles afterStats;
                // The "after" statistics fill columns 2 and 4 the same way, independently of
                // whether "before" statistics exist.
                if (m_afterPercentiles.TryGetValue(nBeaconUid, out afterStats))
                {
                    // After Stats
                    calculatedResultsTable.Cell(0, 2).SetContent(afterStats.m_pct39p4.ToString("F2") + "m");
                    calculatedResultsTable.Cell(1, 2).SetContent(afterStats.m_pct50p0.ToString("F2") + "m");
                    calculatedResultsTable.Cell(2, 2).SetContent(afterStats.m_pct63p2.ToString("F2") + "m");
                    calculatedResultsTable.Cell(3, 2).SetContent(afterStats.m_pct86p5.ToString("F2") + "m");
                    calculatedResultsTable.Cell(4, 2).SetContent(afterStats.m_pct95p0.ToString("F2") + "m");

                    // After Depth
                    calculatedResultsTable.Cell(0, 4).SetContent((100 * afterStats.m_pct39p4 / dBeaconDepth).ToString("F2"));
                    calculatedResultsTable.Cell(1, 4).SetContent((100 * afterStats.m_pct50p0 / dBeaconDepth).ToString("F2"));
                    calculatedResultsTable.Cell(2, 4).SetContent((100 * afterStats.m_pct63p2 / dBeaconDepth).ToString("F2"));
                    calculatedResultsTable.Cell(3, 4).SetContent((100 * afterStats.m_pct86p5 / dBeaconDepth).ToString("F2"));
                    calculatedResultsTable.Cell(4, 4).SetContent((100 * afterStats.m_pct95p0 / dBeaconDepth).ToString("F2"));
                }
                WriteTable(calculatedResultsTable, sHeader);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CCD);
            }
        }

        /// <summary>
        /// Writes the beacon's before and calculated latitude, longitude, depth, easting and
        /// northing, followed by the calculated accuracy.
        /// </summary>
        private void BeaconPositionTable(int index, string sHeader)
        {
            try
            {
                // Calculated Results Table
                int nNumColumns = 6;
                int nNumRows = 3;

                // Create the table
                PdfTable calculatedResultsTable = CreateTable(nNumRows, nNumColumns);

                // Headers
                calculatedResultsTable.HeadersRow[0].SetContent("");
                calculatedResultsTable.HeadersRow[1].SetContent("Beacon\nLatitude");
                calculatedResultsTable.HeadersRow[2].SetContent("Beacon\nLongitude");
                calculatedResultsTable.HeadersRow[3].SetContent("Beacon\nDepth");
                calculatedResultsTable.HeadersRow[4].SetContent("Beacon\nEastings");
                calculatedResultsTable.HeadersRow[5].SetContent("Beacon\nNorthings");

                // First Column
                calculatedResultsTable.Columns[0].SetColors(System.Drawing.Color.Black, System.Drawing.Color.Gainsboro);

                int[] nWidths = { 30, 20, 20, 20, 20, 20 };
                calculatedResultsTable.SetColumnsWidth(nWidths);

                // Row 0 of m_BPosLLH is latitude and row 1 longitude, in degrees; the converted
                // grid coordinates are reused for the "Before" row.
                double dEasting, dNorthing;
                LatLongToUTM(m_xsStart.m_BPosLLH[0, index], m_xsStart.m_BPosLLH[1, index], out dEasting, out dNorthing);

                // Before
                calculatedResultsTable.Cell(0, 0).SetContent("Before");
                calculatedResultsTable.Cell(0, 1).SetContent(m_xsStart.m_BPosLLH[0, index].ToString("F8") + "°");
                calculatedResultsTable.Cell(0, 2).SetContent(m_xsStart.m_BPosLLH[1, index].ToString("F8") + "°");
                // Row 2 is a height, negated to show depth; a height of -412.5 shows as
                // "412.500m".
                calculatedResultsTable.Cell(0, 3).SetContent((-1.0 * m_xsStart.m_BPosLLH[2, index]).ToString("F3") + "m");
                calculatedResultsTable.Cell(0, 4).SetContent(dEasting.ToString("F3") + "m");
                calculatedResultsTable.Cell(0, 5).SetContent(dNorthing.ToString("F3") + "m");

                LatLongToUTM(m_xsEst.m_BPosLLH[0, index], m_xsEst.m_BPosLLH[1, index], out dEasting, out dNorthing);

                calculatedResultsTable.Cell(1, 0).SetContent("Calculated");
                calculatedResultsTable.Cell(1, 1).SetContent(m_xsEst.m_BPosLLH[0, index].ToString("F8") + "°");
                calculatedResultsTable.Cell(1, 2).SetContent(m_xsEst.m_BPosLLH[1, index].ToString("F8") + "°");
                calculatedResultsTable.Cell(1, 3).SetContent((-1.0 * m_xsEst.m_BPosLLH[2, index]).ToString("F3") + "m");
                calculatedResultsTable.Cell(1, 4).SetContent(dEasting.ToString("F3") + "m");
                calculatedResultsTable.Cell(1, 5).SetContent(dNorthing.ToString("F3") + "m");

                // Calculated Accuracy
                calculatedResultsTable.Cell(2, 0).SetContent("Calculated Accuracy");
                // The sigma rows are north 0, east 1 and down 2, so depth, easting and northing
                // take rows 2, 1 and 0; latitude and longitude accuracy cells stay blank.
                calculatedResultsTable.Cell(2, 3).SetContent(m_xsEst.m_Sigmas.m_BPosNEDSig[2, index].ToString("F3") + "m");
                calculatedResultsTable.Cell(2, 4).SetContent(m_xsEst.m_Sigmas.m_BPosNEDSig[1, index].ToString("F3") + "m");
                calculatedResultsTable.Cell(2, 5).SetContent(m_xsEst.m_Sigmas.m_BPosNEDSig[0, index].ToString("F3") + "m");

                WriteTable(calculatedResultsTable, sHeader);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CCE);
            }
        }

        /// <summary>
        /// Converts WGS84 latitude and longitude to UTM easting and northing in the report's single
        /// zone.
        /// </summary>
        private void LatLongToUTM(double dLat, double dLong, out double dEasting, out double dNorthing)
        {
            // The outputs are set to zero before the try, so a failed conversion leaves both at
            // 0.0 instead of unassigned.
            dEasting = 0.0;
            dNorthing = 0.0;
            try
            {
                // Evaluate the final zone;
                if (string.IsNullOrEmpty(m_sZone))
                {
                    // The zone comes from the first point converted, normally the first beacon's
                    // starting position; every later point uses that same zone, so all grid values
                    // in the report share one projection even near a zone edge.
                    m_sZone = GeodesyLib.GeodesyLib.GetUTMZone(dLat, dLong);
                }

                // The library returns northing before easting, which is why the out arguments
                // appear in that order.
                GeodesyLib.GeodesyLib.ConvertLLtoUTM(GeodesyLib.Ellipsoids.WGS84, dLat, dLong, out dNorthing, out dEasting, m_sZone);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CCF);
            }
        }

        /// <summary>
        /// Lists the selected beacons with their signal name and position and depth errors.
        /// </summary>
        private void AddBeaconSettings()
        {
            try
            {
                // Beacon Settings Table
                int nNumColumns = 4;
                // The selected entries are counted first because the table's row count is fixed
                // when it is created; the second loop uses the same filter in the same order.
                int nNumRows = 0;
                foreach(var bea in m_casiusData.Beacons)
                {
                    if (bea.Selected)
                        nNumRows += 1;
                }

                // Create the table
                PdfTable settingsTable = CreateTable(nNumRows, nNumColumns);

                // Headers
                settingsTable.HeadersRow[0].SetContent("Name");
                settingsTable.HeadersRow[1].SetContent("Received Signal");
                settingsTable.HeadersRow[2].SetContent("X/Y Error");
                settingsTable.HeadersRow[3].SetContent("Depth Error");

                // nCount is the output row, so unselected beacons leave no gaps.
                int nCount = 0;
                foreach (var bea in m_casiusData.Beacons)
                {
                    if (bea.Selected)
                    {
                        settingsTable.Cell(nCount, 0).SetContent(bea.Name);
                        settingsTable.Cell(nCount, 1).SetContent(bea.ReceivedSignal);
                        settingsTable.Cell(nCount, 2).SetContent(bea.PositionError.ToString("F1") + "m");
                        settingsTable.Cell(nCount, 3).SetContent(bea.DepthError.ToString("F1") + "m");
                        nCount++;
                    }
                }
                WriteTable(settingsTable, "Beacon Settings:");

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CD0);
            }

        }

        /// <summary>
        /// Lists each AHRS device used for heading, for pitch and roll, or for both, with its
        /// angular offsets.
        /// </summary>
        private void AddAHRSSettings()
        {
            try
            {
                // Parameters Table
                int nNumColumns = 5;
                int nNumRows = 0;
                foreach (var ahrs in m_casiusData.AHRSs)
                {
                    if (ahrs.HeadingSelected || ahrs.PitchRollSelected)
                        nNumRows++;
                }

                // Create the table
                PdfTable settingsTable = CreateTable(nNumRows, nNumColumns);

                // Headers
                settingsTable.HeadersRow[0].SetContent("Name");
                settingsTable.HeadersRow[1].SetContent("Usage");
                settingsTable.HeadersRow[2].SetContent("Pitch Offset");
                settingsTable.HeadersRow[3].SetContent("Roll Offset");
                settingsTable.HeadersRow[4].SetContent("Heading Offset");

                int nCount = 0;
                foreach (var ahrs in m_casiusData.AHRSs)
                {
                    if (ahrs.HeadingSelected || ahrs.PitchRollSelected)
                    {
                        settingsTable.Cell(nCount, 0).SetContent(ahrs.Name);
                        // Usage text: both flags give "Pitch, Roll & Heading", heading alone gives
                        // "Heading", and otherwise (pitch and roll alone, since the outer filter
                        // needs at least one flag) gives "Pitch & Roll".
                        if(ahrs.HeadingSelected)
                            if(ahrs.PitchRollSelected)
                                settingsTable.Cell(nCount, 1).SetContent("Pitch, Roll & Heading");
                            else
                                settingsTable.Cell(nCount, 1).SetContent("Heading");
                        else
                            settingsTable.Cell(nCount, 1).SetContent("Pitch & Roll");

                        settingsTable.Cell(nCount, 2).SetContent(ahrs.PitchOffset.ToString("F2") + "°");
                        settingsTable.Cell(nCount, 3).SetContent(ahrs.RollOffset.ToString("F2") + "°");
                        settingsTable.Cell(nCount, 4).SetContent(ahrs.HeadingOffset.ToString("F2") + "°");
                        nCount++;
                    }
                }
                WriteTable(settingsTable, "Pitch, Roll & Heading Settings:");
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CD1);
            }
        }

        /// <summary>
        /// Lists the selected transceivers with device number and offset errors.
        /// </summary>
        private void AddTransceiverSettings()
        {
            try
            {
                // Parameters Table
                int nNumColumns = 4;
                // Counted first so the table has exactly one row per selected transceiver.
                int nNumRows = 0;
                foreach (var tcvr in m_casiusData.Transceivers)
                {
                    if (tcvr.Selected)
                        nNumRows += 1;
                }
                // Create the table
                PdfTable settingsTable = CreateTable(nNumRows, nNumColumns);

                // Headers
                settingsTable.HeadersRow[0].SetContent("Name");
                settingsTable.HeadersRow[1].SetContent("Device No");
                settingsTable.HeadersRow[2].SetContent("X/Y Offset Error");
                settingsTable.HeadersRow[3].SetContent("Depth Offset Error");

                // Rows are filled in the order the transceivers are stored, matching the count
                // above.
                int nCount = 0;
                foreach (var tcvr in m_casiusData.Transceivers)
                {
                    if (tcvr.Selected)
                    {
                        settingsTable.Cell(nCount, 0).SetContent(tcvr.Name);
                        settingsTable.Cell(nCount, 1).SetContent(tcvr.DeviceNumber);
                        settingsTable.Cell(nCount, 2).SetContent(tcvr.OffsetError.ToString("F1") + "m");
                        settingsTable.Cell(nCount, 3).SetContent(tcvr.DepthError.ToString("F1") + "m");
                        nCount++;
                    }
                }
                WriteTable(settingsTable, "Transceiver Settings:");
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CD2);
            }

        }

        /// <summary>
        /// Lists the selected GNSS antennas and their forward, starboard and height lever arms to
        /// three decimals.
        /// </summary>
        private void AddGNSSSettings()
        {
            try
            {
                // Parameters Table
                int nNumColumns = 4;
                // Counted first so the table is created with exactly one row per selected antenna.
                int nNumRows = 0;
                foreach (var gnss in m_casiusData.GNSSs)
                {
                    if (gnss.Selected)
                        nNumRows += 1;
                }
                // Create the table
                PdfTable settingsTable = CreateTable(nNumRows, nNumColumns);

                // Headers
                settingsTable.HeadersRow[0].SetContent("Name");
                settingsTable.HeadersRow[1].SetContent("Forward Offset");
                settingsTable.HeadersRow[2].SetContent("Starboard Offset");
                settingsTable.HeadersRow[3].SetContent("Height Offset");

                int nCount = 0;
                foreach (var gnss in m_casiusData.GNSSs)
                {
                    if (gnss.Selected)
                    {
                        settingsTable.Cell(nCount, 0).SetContent(gnss.Name);
                        settingsTable.Cell(nCount, 1).SetContent(gnss.ForwardOffset.ToString("F3") + "m");
                        settingsTable.Cell(nCount, 2).SetContent(gnss.StarboardOffset.ToString("F3") + "m");
                        settingsTable.Cell(nCount, 3).SetContent(gnss.HeightOffset.ToString("F3") + "m");
                        nCount++;
                    }
                }
                WriteTable(settingsTable, "GNSS Settings:");
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CD3);
            }
        }

        /// <summary>
        /// Places a table at the cursor, splitting it over as many pages as needed, draws the
        /// heading above its first part and leaves the cursor under its last row. dWidth defaults
        /// to the full 170 mm.
        /// </summary>
        private void WriteTable(PdfTable table, string sHeader, double dWidth = double.NaN)
        {
            try
            {
                // NaN stands for "not given", since a default argument must be a constant.
                if (double.IsNaN(dWidth))
                {
                    dWidth = m_dWidthOfPage;
                }
                // A heading takes 7 mm above the table; with no heading the table starts right at
                // the cursor.
                double dTableStart = 0;
                if (!string.IsNullOrEmpty(sHeader))
                    dTableStart = 7;

                // Each pass lays out as many rows as fit between the current top and the 277 mm
                // bottom, until the library reports every row placed.
                while (!table.AllTablePagesCreated)
                {
                    // See if we have space for a row
                    if (((m_dHeightOfPage + m_dTopOfPage) - (m_dCurrentY + dTableStart)) <= 0)
                    {
                        // When no space is left below the cursor (for example cursor 275 plus a 7
                        // mm heading passes 277) a fresh page is started at the top margin before
                        // drawing.
                        m_currentPage = m_pdf.NewPage();
                        m_pages.Add(m_currentPage);
                        m_dCurrentY = m_dTopOfPage;
                    }

                    // The area runs from the table's start down to the bottom of the content area,
                    // so its height shrinks as the cursor moves down the page.
                    PdfTablePage renderToPage = table.CreateTablePage
                    (
                        new PdfArea(m_pdf, m_dLeftOfPage, m_dCurrentY + dTableStart, dWidth, (m_dHeightOfPage + m_dTopOfPage) - (m_dCurrentY + dTableStart))
                    );

                    // Add the area to current page
                    m_currentPage.Add(renderToPage);

                    // Add the header above the first part of the table
                    if (renderToPage != null && renderToPage.ContainsRow(0))
                    {
                        // The heading is drawn only with the part that holds row 0, so
                        // continuation parts on later pages carry no heading.
                        if (!string.IsNullOrEmpty(sHeader))
                        {
                            PdfArea area = new PdfArea(m_pdf, 20, m_dCurrentY, 120, 10);
                            m_currentPage.Add(new PdfTextArea(m_fontSection, System.Drawing.Color.Black, area, ContentAlignment.MiddleLeft, sHeader));
                            // After the heading is drawn the offset is cleared, so a continuation
                            // part starts right at the top margin.
                            dTableStart = 0;
                        }

                    }

                    // After the last part the cursor moves to the bottom of the last row's first
                    // cell, divided by m_dScale to turn the area's position back into the
                    // millimetre units of the cursor.
                    if (table.AllTablePagesCreated)
                    {
                        // Update the height
                        PdfArea firstCellArea = renderToPage.CellArea(renderToPage.LastRow, 0);
                        if (firstCellArea != null)
                        {
                            m_dCurrentY = (firstCellArea.PosY + firstCellArea.Height) / m_dScale;
                        }
                    }
                    else
                    {
                        // if we still have more, move to a new page
                        m_currentPage = m_pdf.NewPage();
                        // A table that did not fit goes on with a new page whose cursor is reset
                        // to the top margin.
                        m_pages.Add(m_currentPage);
                        m_dCurrentY = m_dTopOfPage;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CD4);
            }
        }

        /// <summary>
        /// Makes a table with the shared look: centred regular text, bold grey header row, white
        /// cells and 1-unit black borders. On failure it logs and returns null, so the caller's
        /// first use of the table throws into the caller's own catch.
        /// </summary>
        private PdfTable CreateTable(int nRows, int nColumns)
        {
            PdfTable table = null;
            try
            {
                // Padding between the cell border and the text, in the library's units.
                const double CELL_PADDING = 2.0;

                // Create the table
                table = m_pdf.NewTable(ContentAlignment.MiddleCenter, m_fontRegular, System.Drawing.Color.Black, nRows, nColumns, CELL_PADDING);
                // Body colours are set after the header colours, and callers change single rows or
                // columns afterwards, which overrides these defaults.
                table.HeadersRow.SetColors(System.Drawing.Color.Black, System.Drawing.Color.Gainsboro);

                // Set header font
                table.HeadersRow.SetFont(m_fontBold);

                // Set the colors
                table.SetColors(System.Drawing.Color.Black, System.Drawing.Color.White); 

                // Set borders for a "nice" printout
                table.SetBorders(System.Drawing.Color.Black, 1d, BorderType.RowsAndColumns);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CD5);
            }

            // Null when creation failed.
            return table;
        }

        /// <summary>
        /// Starts a new page: always when called with no argument, otherwise only when
        /// dRequiredSpace more millimetres would pass the 277 mm bottom.
        /// </summary>
        private void ThrowPage(double dRequiredSpace = double.NaN)
        {
            try
            {
                // Jump if we are at the end of the page
                if (((double.IsNaN(dRequiredSpace))) || ((m_dCurrentY + dRequiredSpace) > m_dHeightOfPage + m_dTopOfPage))
                {
                    // New Page
                    m_currentPage = m_pdf.NewPage();
                    m_pages.Add(m_currentPage);
                    // 20 is the same value as m_dTopOfPage, so plots on a new page start at the
                    // top margin.
                    m_dCurrentY = 20;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CD6);
            }
        }

        /// <summary>
        /// Returns the earliest start time among the data sets marked in use, used as the run's
        /// date on the first page.
        /// </summary>
        private CommonTime GetMinTime(Casius2XMLFile casiusData)
        {
            // Starting from the largest value lets any in-use data set replace it; with none in
            // use, or on an exception, MaxValue is returned.
            CommonTime minTime = CommonTime.MaxValue;
            try
            {
                // get minimum date
                foreach (var ds in casiusData.DataSets)
                {
                    // Data sets not in use are ignored, so the date reflects only data that went
                    // into the solution.
                    if (ds.InUse)
                    {
                        if (ds.StartTime < minTime)
                            minTime = ds.StartTime;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 0x13CD7);
            }

            // Returned even after a logged exception, holding whatever minimum had been found
            // before the failure.
            return minTime;
        }
    }
}
