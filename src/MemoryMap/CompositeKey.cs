/*
 * Pairs two strings as one dictionary key; Equals needs both parts to match by ordinal string
 * equality, and a null part only matches null.
 */
namespace FileHandler.MemoryMap
{
    public class CompositeKey
    {
        public CompositeKey(string key1, string key2)
        {
            this.Key1 = key1;
            this.Key2 = key2;
        }

        public string Key1 { get; set; }

        public string Key2 { get; set; }

        public override bool Equals(object obj)
        {
            CompositeKey other = obj as CompositeKey;
            if (other == null)
            {
                return false;
            }

            if (other.Key1 == this.Key1)
            {
                return other.Key2 == this.Key2;
            }


            return false;
        }

        public override int GetHashCode()
        {
            // Null parts hash as 0; XOR lets swapped pairs share a hash, but Equals still tells
            // them apart.
            return (this.Key1?.GetHashCode() ?? 0) ^ (this.Key2?.GetHashCode() ?? 0);
        }
    }
}
