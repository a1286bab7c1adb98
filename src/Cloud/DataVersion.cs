namespace Cloud
{
    /// <summary>The layout version of the cloud's data, written at its head.</summary>
    public class DataVersion
    {
        public const int current = 1;
        public int version;

        public DataVersion(int version)
        {
            this.version = version;
        }
    }
}
