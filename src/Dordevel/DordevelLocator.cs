namespace Dordevel
{
    /// <summary>Finds the platform plugin (ads, events) that the boot loads from its prefab.</summary>
    public static class DordevelLocator
    {
        public static DordevelPlugin getPlugin()
        {
            return UnityEngine.Object.FindObjectOfType<DordevelPlugin>();
        }
    }
}
