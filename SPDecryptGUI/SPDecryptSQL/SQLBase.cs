using System;

namespace SPDecryptSQL
{
    /// <summary>
    /// The live connection to a SQL server; not serializable, so SQLServerObj skips it on saving.
    /// </summary>
    public class SQLBase
    {
        public SQLBase()
        {
        }
    }
}
