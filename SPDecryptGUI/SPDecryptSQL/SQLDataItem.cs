using System;

namespace SPDecryptSQL
{
    /// <summary>
    /// The tag of each tree node; its item type tells how far up the node's server node is.
    /// </summary>
    [Serializable()]
    public class SQLDataItem
    {
        public SQLDataItemType ItemType;

        public SQLDataItem()
        {
        }
    }
}
