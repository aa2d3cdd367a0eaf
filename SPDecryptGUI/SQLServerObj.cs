/*
 * Serializable server entry with name, connection string and tree tag; SqlBase is excluded, so
 * deserialized copies have it null.
 */
using System;
using SPDecryptSQL;

namespace SPDecryptGUI
{
    [Serializable()]
    public class SQLServerObj
    {
        public string SQLServerName;
        public string SQLConnString;
        [NonSerialized()]
        public SQLBase SqlBase;
        public object tvNodeTag;

        public SQLServerObj()
        {
        } 
    }
}
