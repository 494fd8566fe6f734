/*
 * Formats per-module trace lines for method entry, exit and info, indenting each by a depth
 * counter that all three cases change under one write lock. DiagnosticTrace adjusts the depth
 * first, then Padding turns it into a leading-space prefix clamped to the table's bounds.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Ixmebex.Helpers;

public class DiagnosticOutput
{
    public DiagnosticOutput(string sModuleName)
    {
        m_ModuleName = sModuleName;
    }

    public void DiagnosticTrace(DiagnosticsTraceType eTraceType, DateTime TraceTime, string sDiagnosticMessage)
    {
        // The counter is read and changed in several steps, so the whole switch runs inside the
        // write lock.
        using (m_MethodRetryCountLock.EnterWrite(33000))
        {
            string sOutputString = string.Empty;

            switch (eTraceType)
            {
                case DiagnosticsTraceType.MethodEntry:
                    {
                        // Incrementing before formatting means the first entry, from the initial
                        // -1, lands at depth 0 with no padding.
                        m_nMethodEntryCount++;
                        sOutputString = string.Format("{0}-[DM][MS] @ QPC:{1}] {2}", Padding(), TraceTime.ToString("HH:mm:ss.fff"), sDiagnosticMessage);
                    }
                    break;

                case DiagnosticsTraceType.MethodExit:
                    {
                        // Decrementing first indents an exit line one level less than its matching
                        // entry, clamped at zero.
                        m_nMethodEntryCount--;
                        sOutputString = string.Format("{0}-[DM][ME] @ QPC:{1}] {2}", Padding(), TraceTime.ToString("HH:mm:ss.fff"), sDiagnosticMessage);
                    }
                    break;

                case DiagnosticsTraceType.MethodInfo:
                    {
                        // Info is shown one level deeper than the current depth, which is restored
                        // afterwards.
                        m_nMethodEntryCount++;
                        sOutputString = string.Format("{0}+---[DM][MI] {1}", Padding(), sDiagnosticMessage);
                        m_nMethodEntryCount--;
                    }
                    break;
            }

            if (!string.IsNullOrEmpty(sOutputString))
            {
                Trace.WriteLine(sOutputString, m_ModuleName);
            }
        }
    }

    private string Padding()
    {
        // Depths past the table reuse its widest entry; depth 9 returns index 7.
        if (m_nMethodEntryCount >= m_PaddingArray.Length)
        {
            return m_PaddingArray[m_PaddingArray.Length - 1];
        }
        if (m_nMethodEntryCount < 0)
        {
            return m_PaddingArray[0];
        }

        return m_PaddingArray[m_nMethodEntryCount];
    }

    private LevelledReaderWriterLockSlim m_MethodRetryCountLock = new LevelledReaderWriterLockSlim(15, "m_MethodRetryCountLock");
    private static string[] m_PaddingArray = { "", "  ", "      ", "        ", "          ", "            ", "              ", "                " };
    private string m_ModuleName = string.Empty;
    private int m_nMethodEntryCount = -1;
}
