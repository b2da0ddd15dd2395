// Stand-in for the V5 configuration editor CfgEdit.exe (an outside program, not rebuilt), which PolicyEditorV5 starts
// with a policy file: it shows the file's XML in a text box; Save writes the text back to the file and exits.
// Usage: CfgEdit [level] <file> [-readonly] [-console] [-disablefilechange]: -readonly shows the file without Save;
// the level, -console and -disablefilechange change nothing here.
using System;
using System.IO;
using System.Windows.Forms;

class CfgEdit : Form
{
    readonly string file;
    readonly TextBox text = new TextBox();

    CfgEdit(string[] args)
    {
        foreach (string arg in args)
            if (arg == "-readonly")
                text.ReadOnly = true;
            else if (File.Exists(arg))
                file = arg;
        Text = "CfgEdit - " + file;
        text.Multiline = true;
        text.ScrollBars = ScrollBars.Both;
        text.WordWrap = false;
        text.Dock = DockStyle.Fill;
        text.Text = File.ReadAllText(file);
        Controls.Add(text);
        if (!text.ReadOnly)
        {
            Button save = new Button();
            save.Text = "&Save";
            save.Dock = DockStyle.Bottom;
            save.Click += Save;
            Controls.Add(save);
        }
    }

    void Save(object sender, EventArgs e)
    {
        File.WriteAllText(file, text.Text);
        Close();
    }

    [STAThread]
    static void Main(string[] args)
    {
        Application.Run(new CfgEdit(args));
    }
}
