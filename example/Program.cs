namespace SPDecryptExample
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using SPDecryptScript;
	using WYSIWYG_RichTextBox;
	
	// Shows the .sql file named by the first argument highlighted in a window.
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			string script = File.ReadAllText(args[0]);
			OTRichTextBoxEx rtBox = new OTRichTextBoxEx();
			rtBox.Dock = DockStyle.Fill;
			Form form = new Form();
			form.Text = args[0];
			form.Controls.Add(rtBox);
			
			// Under Mono, RTF loaded before the window exists shows no colours.
			form.Load += delegate
			{
				SyntaxHighlighting highlighter = new SyntaxHighlighting(ref rtBox);
				highlighter.LoadRichText(script);
				highlighter.HighlightRichText();
			};
			Application.Run(form);
		}
	}
}
