namespace QUALAFEN
{
    /// <summary>
    /// One reading of the hardware-monitor tool's all_hwm.xml. The fields start as "" so an entry
    /// without a Title still reads safely.
    /// </summary>
    public class SIV
    {
        public string type = "";
        public string Title = "";
        public string Value = "";
        public string Unit = "";
    }
}
