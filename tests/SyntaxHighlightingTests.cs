using System.Drawing;
using SPDecryptScript;
using WYSIWYG_RichTextBox;
using Xunit;

namespace SPDecrypt.Tests
{
    // Colours are read from tokens of two or more characters: under Mono's RichTextBox a
    // one-character run takes the colour of the run before it.
    public class SyntaxHighlightingTests
    {
        static readonly Color CommentGreen = Color.FromArgb(34, 139, 34);

        private static OTRichTextBoxEx Highlight(string script)
        {
            OTRichTextBoxEx rtBox = new OTRichTextBoxEx();
            SyntaxHighlighting highlighter = new SyntaxHighlighting(ref rtBox);
            highlighter.LoadRichText(script);
            highlighter.HighlightRichText();
            return rtBox;
        }

        // Checks the colour of the n-th (from 0) place where the word stands in the box.
        private static void AssertColour(Color expected, OTRichTextBoxEx rtBox, string word, int n = 0)
        {
            int start = -1;
            for (int i = 0; i <= n; i++)
            {
                start = rtBox.Text.IndexOf(word, start + 1);
                Assert.True(start >= 0, word + " is not in the box");
            }
            rtBox.Select(start, word.Length);
            Color actual = rtBox.SelectionColor;
            Assert.True(expected.ToArgb() == actual.ToArgb(),
                word + " (" + n + ") should be " + expected + " but is " + actual);
        }

        [Fact]
        public void EachKindOfWordGetsItsColour()
        {
            using (OTRichTextBoxEx rtBox = Highlight("select count(id) from customers where id is not null and exec sp_helptext"))
            {
                AssertColour(Color.Blue, rtBox, "select");
                AssertColour(Color.Gray, rtBox, "and");
                AssertColour(Color.Magenta, rtBox, "count");
                AssertColour(Color.DarkRed, rtBox, "sp_helptext");
                AssertColour(Color.Black, rtBox, "customers");
            }
        }

        [Fact]
        public void CommentsAndLiteralsColourWhatTheyHoldAndStopWhereTheyEnd()
        {
            string script = "select 1 -- select from\r\nselect 2\r\n/* begin\r\nselect */ select 'select it' from";
            using (OTRichTextBoxEx rtBox = Highlight(script))
            {
                // A line comment runs to its line's end only.
                AssertColour(CommentGreen, rtBox, "select", 1);
                AssertColour(CommentGreen, rtBox, "from", 0);
                AssertColour(Color.Blue, rtBox, "select", 2);
                // A block comment stays green over lines until it closes.
                AssertColour(CommentGreen, rtBox, "begin");
                AssertColour(CommentGreen, rtBox, "select", 3);
                AssertColour(Color.Blue, rtBox, "select", 4);
                // A literal is red and what follows it is not.
                AssertColour(Color.Red, rtBox, "select", 5);
                AssertColour(Color.Blue, rtBox, "from", 1);
            }
        }

        [Fact]
        public void BracesBackslashesAndNonAsciiTextShowAsWritten()
        {
            string script = "select '{a}\\b café' /* c */ from t";
            using (OTRichTextBoxEx rtBox = Highlight(script))
                Assert.Contains(script, rtBox.Text);
        }

        [Fact]
        public void OnlyTouchingDashesOrSlashAndStarStartAComment()
        {
            string script = "select '--x' from t -- note\r\nset @a = @b-@c-1\r\nselect a/b*c from t";
            using (OTRichTextBoxEx rtBox = Highlight(script))
            {
                // The line comment starts at its own dashes, not at the literal's.
                Assert.Contains("select '--x' from t -- note\n", rtBox.Text);
                AssertColour(Color.Black, rtBox, "@c");
                AssertColour(Color.Blue, rtBox, "from", 1);
            }
        }
    }
}
