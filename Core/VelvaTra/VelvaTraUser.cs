namespace VelvaTra
{
    /// <summary>
    /// A row of the user store: the user, or one of the user's root folders.
    /// </summary>
    public class VelvaTraUser
    {
        public int userIndex;
        public string id;
        public int rootPathIndex;
        public VelvaTraRootPath rootPath;
    }
}
