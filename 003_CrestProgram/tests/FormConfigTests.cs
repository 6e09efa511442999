using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CrestProgram;
using Xunit;

public class FormConfigTests : IDisposable
{
    const string Config = "VERSION 1.2\n"
        + "kalman_path /data/My  Kalman\n"
        + "file_name_for_color_distance /data/color.txt\n"
        + "background_create_path /data/create\n"
        + "background_path /data/bg one\n"
        + "#background_path /data/bg two\n"
        + "load_background 1\n"
        + "offline_file_name /data/offline\n"
        + "#offline_file_name /data/offline two\n";

    // The file dialog opens in the folder it was last used in, so the folder is emptied, not deleted.
    static readonly string folder = Path.Combine(Path.GetTempPath(), "CrestProgram.Tests");
    readonly FormConfig form = new FormConfig();

    public FormConfigTests()
    {
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
        Directory.CreateDirectory(folder);
        form.Show();
    }

    public void Dispose()
    {
        form.Close();
    }

    T Get<T>(string name) where T : Control => (T)form.Controls[name];

    /// <summary>Presses a button of the form and answers each dialog it brings up, in turn; returns the dialogs.</summary>
    List<Form> Press(string button, params Action<Form>[] answers)
    {
        List<Form> dialogs = new List<Form>();
        int waited = 0;
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != form && f.Visible);
            if (dialog == null || dialogs.Contains(dialog) && ++waited < 50)
            {
                return;
            }
            // A dialog that no answer is left for, or that its answer left open for five seconds,
            // is closed and counted again, so the test fails instead of waiting.
            waited = 0;
            dialogs.Add(dialog);
            if (dialogs.Count <= answers.Length && dialogs.IndexOf(dialog) == dialogs.Count - 1)
            {
                // Answered from the message loop, so that the timer still ticks in a dialog the answer brings up.
                dialog.BeginInvoke(answers[dialogs.Count - 1], dialog);
            }
            else
            {
                dialog.Close();
            }
        };
        timer.Start();
        try
        {
            Get<Button>(button).PerformClick();
        }
        finally
        {
            // A click that throws must not leave its timer to answer the next test's dialogs.
            timer.Dispose();
        }
        Assert.Equal(answers.Length, dialogs.Count);
        return dialogs;
    }

    static Action<Form> Click(string text) => dialog => dialog.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();

    static Action<Form> ChooseFile(string path, string button) => dialog =>
    {
        dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
        Click(button)(dialog);
    };

    /// <summary>Selects a node below Desktop in the folder dialog's tree, or the child of it whose folder is path, and presses OK.</summary>
    static Action<Form> ChooseFolder(string node, string path = null) => dialog =>
    {
        TreeView tree = dialog.Controls.OfType<TreeView>().Single();
        tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == node);
        if (path != null)
        {
            tree.SelectedNode.Expand();
            tree.SelectedNode = tree.SelectedNode.Nodes.Cast<TreeNode>().Single(n => (string)n.Tag == path);
        }
        Click("OK")(dialog);
    };

    static string[] Items(CheckedListBox list) => list.Items.Cast<object>().Select(i => i.ToString()).ToArray();

    static string ConfigFile(string text)
    {
        string path = Path.Combine(folder, "config.txt");
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void LoadFillsTheFormAsTheFileSays()
    {
        List<Form> dialogs = Press("button1", ChooseFile(ConfigFile(Config + "$ shown to the user\n"), "Open"), Click("OK"));

        Assert.Equal("MessageBoxForm", dialogs[1].GetType().Name);
        Assert.Equal("1.2", Get<TextBox>("Version").Text);
        Assert.Equal("/data/My  Kalman", Get<TextBox>("KalmanPath").Text);
        Assert.Equal("/data/color.txt", Get<TextBox>("PathColorDistance").Text);
        Assert.Equal("/data/create", Get<TextBox>("PathCreateBackground").Text);
        CheckedListBox background = Get<CheckedListBox>("PathBackground");
        Assert.Equal(new[] { "/data/bg one", "/data/bg two" }, Items(background));
        Assert.True(background.GetItemChecked(0));
        Assert.False(background.GetItemChecked(1));
        Assert.True(Get<CheckBox>("LoadBackground").Checked);
        CheckedListBox offline = Get<CheckedListBox>("PathOfflineFileName");
        Assert.Equal(new[] { "/data/offline", "/data/offline two" }, Items(offline));
        Assert.True(offline.GetItemChecked(0));
        Assert.False(offline.GetItemChecked(1));
    }

    [Fact]
    public void KeysWithoutAValueLoadAsEmptyAndTheRestStillLoads()
    {
        Get<TextBox>("Version").Text = "1.2";
        Get<CheckBox>("LoadBackground").Checked = true;

        Press("button1", ChooseFile(ConfigFile("VERSION\nload_background\nkalman_path /data/kalman\n"), "Open"));

        Assert.Equal("", Get<TextBox>("Version").Text);
        Assert.False(Get<CheckBox>("LoadBackground").Checked);
        Assert.Equal("/data/kalman", Get<TextBox>("KalmanPath").Text);
    }

    [Fact]
    public void CancelOnTheOpenDialogChangesNothing()
    {
        Press("button1", ChooseFile(ConfigFile(Config), "Open"));

        Press("button1", Click("Cancel"));

        Assert.Equal("1.2", Get<TextBox>("Version").Text);
        Assert.Equal(2, Get<CheckedListBox>("PathBackground").Items.Count);
    }

    [Fact]
    public void SaveWritesAFileThatLoadsBackTheSame()
    {
        Press("button1", ChooseFile(ConfigFile(Config), "Open"));
        string saved = Path.Combine(folder, "saved.txt");

        Press("button2", ChooseFile(saved, "Save"));
        Assert.Equal(Config, File.ReadAllText(saved).Replace(Environment.NewLine, "\n"));

        Get<CheckBox>("LoadBackground").Checked = false;
        string unticked = Path.Combine(folder, "unchecked.txt");
        Press("button2", ChooseFile(unticked, "Save"));
        Assert.Contains("load_background 0", File.ReadAllLines(unticked));

        Get<CheckBox>("LoadBackground").Checked = true;
        Press("button1", ChooseFile(unticked, "Open"));
        Assert.False(Get<CheckBox>("LoadBackground").Checked);
    }

    [Theory]
    [InlineData("PathBackground", "buttonBPAdd")]
    [InlineData("PathOfflineFileName", "buttonOFNAdd")]
    public void AddAppendsTheChosenFolderUnchecked(string list, string add)
    {
        CheckedListBox items = Get<CheckedListBox>(list);
        items.Items.Add("/data/first", true);

        Press(add, ChooseFolder("Personal"));
        Press(add, Click("Cancel"));

        Assert.Equal(new[] { "/data/first", Environment.GetFolderPath(Environment.SpecialFolder.Personal) }, Items(items));
        Assert.False(items.GetItemChecked(1));
    }

    [Theory]
    [InlineData("PathBackground", "buttonBPModify", "buttonBPDelete")]
    [InlineData("PathOfflineFileName", "buttonOFNModify", "buttonOFNDelete")]
    public void ModifyAndDeleteChangeOnlyTheSelectedItem(string list, string modify, string delete)
    {
        CheckedListBox items = Get<CheckedListBox>(list);
        items.Items.AddRange(new object[] { folder, Path.GetTempPath() });

        Press(modify);
        Press(delete);
        Assert.Equal(2, items.Items.Count);

        items.SelectedIndex = 0;
        Press(modify, ChooseFolder("My Computer", "/"));
        Assert.Equal(new[] { "/", Path.GetTempPath() }, Items(items));

        items.SelectedIndex = 0;
        Press(delete);
        Assert.Equal(new[] { Path.GetTempPath() }, Items(items));
    }
}
