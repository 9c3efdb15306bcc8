namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    /// <summary>
    /// The language of the project a wizard generates code for.
    /// </summary>
    internal enum ProjectLanguage
    {
        Unknown,
        CSharp,
        VisualBasic
    }
}
