namespace Sims3Launcher
{
    /// <summary>
    /// Values are implicit, 0 and 1.
    /// </summary>
    enum SoftwareUpdateMode
    {
        kManual,
        kPrompt
    }
}
