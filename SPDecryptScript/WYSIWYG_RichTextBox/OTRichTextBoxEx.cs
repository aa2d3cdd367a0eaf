namespace WYSIWYG_RichTextBox
{
	using System.Windows.Forms;
	
	// The rich text box that SyntaxHighlighting writes its RTF into.
	public class OTRichTextBoxEx : RichTextBox
	{
	}
}
