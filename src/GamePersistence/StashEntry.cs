namespace GamePersistence
{
    /// <summary>
    /// One document of a saved batch: the path it is stored under and its JSON.
    /// </summary>
    public class StashEntry
    {
        public string path;
        public string saveData;
    }
}
