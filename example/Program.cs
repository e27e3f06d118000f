/*
 * Loads the memory map named by the first argument and prints one line per data container, then
 * one indented line per item with its address, size, access and unit. A missing path returns exit
 * code 1.
 */
using System;
using FileHandler.MemoryMap;

namespace FileHandler.Example
{
    /// <summary>
    /// Loads a DCL memory-map file with MemoryMapper and prints its data containers and items.
    /// </summary>
    internal static class Program
    {
        #region Main

        /// <summary>
        /// dotnet run --project example -- &lt;dcl-file&gt; [--encrypted]
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: dotnet run --project example -- <dcl-file> [--encrypted]");
                return 1;
            }

            MemoryMapper memoryMapper = new MemoryMapper();
            // The flag only counts from the second position onward, since a match at index 0 is
            // taken as the file path: "map.dcl --encrypted" decrypts, while "--encrypted" alone is
            // read as the path.
            memoryMapper.Initialize(args[0], Array.IndexOf(args, "--encrypted") > 0);

            foreach (DataContainer dataContainer in memoryMapper.GetDataContainers().Values)
            {
                Console.WriteLine("{0}: DC {1}, {2}, {3} items", dataContainer.Name, dataContainer.DC, dataContainer.Label, dataContainer.DCItems.Count);

                foreach (DataContainerItem item in dataContainer.DCItems.Values)
                {
                    Console.WriteLine("    {0}: DC {1}, address {2}, size {3}, {4}, unit {5}", item.Identifier, item.DC, item.Addr, item.Size, item.Access, item.Unit);
                }
            }

            return 0;
        }

        #endregion
    }
}
