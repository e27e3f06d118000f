namespace FileHandler.MemoryMap
{
    #region AccessType
    /// <summary>
    /// Access type of a data container item, read from the entry's Access text
    /// </summary>
    public enum AccessType
    {
        /// <summary>
        /// Read only ("R")
        /// </summary>
        Read,

        /// <summary>
        /// Read and write ("R/W")
        /// </summary>
        ReadWrite
    }
    #endregion
}
