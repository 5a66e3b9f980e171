/*
 * Plugin that claims files by their .csv extension alone and reports its initialization and
 * disposal to its host as information messages.
 */
using System;
using System.IO;
using torneTec.ModelDesk.RoadGenerator.PluginDefinition;

namespace SamplePlugin
{
  /// <summary>
  /// Sample import plugin that handles .csv files
  /// </summary>
  public class CsvImportPlugin : IPluginConvertFile
  {
    #region "Attributes"

    private PluginInformation m_Data = new PluginInformation("CSV import");
    private IHost m_Host;

    #endregion

    #region "Properties"

    public PluginInformation Data
    {
      get { return m_Data; }
    }

    #endregion

    #region "Operations"

    public bool Initialize(IHost Host)
    {
      m_Host = Host;
      m_Host.SubmitMessage(m_Data, "initialized", MessageTypes.Information);
      return true;
    }

    public bool CanHandleFile(string FilePath)
    {
      // Compares only the last extension, ignoring case: "Roads.CSV" matches, but "roads.csv.bak"
      // and a path without an extension do not.
      return string.Equals(Path.GetExtension(FilePath), ".csv", StringComparison.OrdinalIgnoreCase);
    }

    public void Dispose()
    {
      // Uses the host kept by Initialize, so Initialize must have run before Dispose.
      m_Host.SubmitMessage(m_Data, "disposed", MessageTypes.Information);
    }

    #endregion
  }
}
