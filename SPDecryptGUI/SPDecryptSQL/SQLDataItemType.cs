/*
 * Node kinds held in each SQLDataItem; GetServerNode climbs a set number of parents for each kind.
 */
using System;

namespace SPDecryptSQL
{
    public enum SQLDataItemType
    {
        Server,
        Site,
        Application,
        Item,
        SiteFields,
        ViewFields,
        AppFields,
        AppLogs,
        ItemFields,
        Version
    }
}
