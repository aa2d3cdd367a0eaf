/*
 * Checks CommonThings helpers and the saving of SQLServerObj. StripFileName gets paths with and
 * without a backslash. CheckHelpFile gets an empty help file written beside the program.
 * GetServerNode runs on a five-level chain of tree nodes, where the deepest node's item type picks
 * the expected ancestor. An SQLServerObj goes through BinaryFormatter and back, and its data
 * fields return while its connection does not.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using SPDecryptGUI;
using SPDecryptSQL;
using Xunit;

namespace SPDecrypt.Tests
{
    public class GUITests
    {
        [Fact]
        public void StripFileNameDropsTheLastPartOnlyAfterABackslash()
        {
            Assert.Equal(@"C:\App\Help", CommonThings.StripFileName(@"C:\App\Help\file.chm"));
            // With no backslash the whole string comes back unchanged.
            Assert.Equal("file.chm", CommonThings.StripFileName("file.chm"));
        }

        [Fact]
        public void CheckHelpFileFindsTheFileBesideTheProgram()
        {
            string helpFile = Path.Combine(Application.StartupPath, CommonThings.helpFileLoc);
            // Only the file's existence matters, so it is left empty; the finally block deletes it
            // even when the assertion fails.
            File.WriteAllText(helpFile, "");
            try
            {
                using (Form form = new Form())
                    Assert.True(CommonThings.CheckHelpFile(form));
            }
            finally
            {
                File.Delete(helpFile);
            }
        }

        /// <summary>
        /// Each row pairs an item type with how many parents above the deepest node the server node
        /// sits; a value outside the enum expects null.
        /// </summary>
        [Theory]
        [InlineData(SQLDataItemType.Server, 1)]
        [InlineData(SQLDataItemType.Site, 1)]
        [InlineData(SQLDataItemType.AppFields, 2)]
        [InlineData(SQLDataItemType.AppLogs, 2)]
        [InlineData(SQLDataItemType.ItemFields, 2)]
        [InlineData(SQLDataItemType.Version, 2)]
        [InlineData(SQLDataItemType.Application, 3)]
        [InlineData(SQLDataItemType.Item, 3)]
        [InlineData(SQLDataItemType.SiteFields, 3)]
        [InlineData(SQLDataItemType.ViewFields, 4)]
        [InlineData((SQLDataItemType)99, -1)]
        public void GetServerNodeWalksUpAsTheItemTypeSays(SQLDataItemType itemType, int levelsUp)
        {
            // Node i is the only child of node i-1, so chain[4 - levelsUp] is the expected
            // ancestor; ViewFields, 4 up, gives chain[0].
            TreeNode[] chain = new TreeNode[5];
            for (int i = 0; i < chain.Length; i++)
            {
                chain[i] = new TreeNode("level " + i);
                chain[i].Tag = new SQLDataItem();
                if (i > 0)
                    chain[i - 1].Nodes.Add(chain[i]);
            }
            TreeNode node = chain[4];
            ((SQLDataItem)node.Tag).ItemType = itemType;

            TreeNode expected = levelsUp < 0 ? null : chain[4 - levelsUp];
            Assert.Same(expected, CommonThings.GetServerNode(ref node));
        }

        [Fact]
        public void SQLServerObjComesBackWithoutItsConnection()
        {
            SQLServerObj saved = new SQLServerObj();
            saved.SQLServerName = "db01";
            saved.SQLConnString = "Server=db01;Integrated Security=true";
            saved.SqlBase = new SQLBase();
            saved.tvNodeTag = new SQLDataItem { ItemType = SQLDataItemType.Server };

            BinaryFormatter formatter = new BinaryFormatter();
            SQLServerObj loaded;
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, saved);
                // Rewound so Deserialize reads from the start of what Serialize wrote.
                stream.Position = 0;
                loaded = (SQLServerObj)formatter.Deserialize(stream);
            }

            Assert.Equal("db01", loaded.SQLServerName);
            Assert.Equal(saved.SQLConnString, loaded.SQLConnString);
            Assert.Equal(SQLDataItemType.Server, ((SQLDataItem)loaded.tvNodeTag).ItemType);
            Assert.Null(loaded.SqlBase);
        }
    }
}
