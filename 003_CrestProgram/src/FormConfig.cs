/*
 * Loads a line-based configuration text file into the form's fields, lets the user edit the two
 * path lists with a folder browser, and writes the fields back out in a fixed order. Each line's
 * first space-separated word picks the setting. A leading '#' marks a list entry as unchecked, and
 * a leading '$' line is only shown in a message box. Saving writes unchecked entries back with
 * '#', so a save followed by a load restores each check state. ConfigFilename carries the last
 * loaded or saved path into the next save dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace CrestProgram
{
    public partial class FormConfig : Form
    {
        /// <summary>
        /// Null until a file is loaded or saved, so the first save dialog may open with no name.
        /// </summary>
        private string ConfigFilename;
        public FormConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the text before the first space, or "" for an empty line or one that starts with
        /// a space. Lines with an empty first word are skipped by the loader.
        /// </summary>
        string GetFirstWord(string msg)
        {
            string[] words = new string[10];
            words[0] = "";

            if( msg.Length > 0)
            words = msg.Split(' ');
            
            return words[0];
        }

        /// <summary>
        /// Reads settings line by line and ignores commands it doesn't know. List entries are
        /// appended to whatever the lists already hold, so loading twice duplicates them.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            openFileDialog1.FileName = @"c:\Crest\CrestConfiguration\a.txt";
            if (openFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Stored before reading so the next save proposes the same file.
            ConfigFilename = openFileDialog1.FileName;

            System.IO.StreamReader sr = System.IO.File.OpenText(openFileDialog1.FileName);
            string s;
            while ((s = sr.ReadLine()) != null)   //読み込んだ結果がnullになるまで繰り返し
            {
                string cmd;
                bool enableFlag = false;
                string firstWord = GetFirstWord(s);
                if (firstWord.Length > 0)
                {
                    // A '$' line is shown and then skipped entirely. Saving never writes it back.
                    if (firstWord[0] == '$')
                    {
                        MessageBox.Show("Comment: " + s);
                    }
                    else
                    {
                        // The '#' marker is stripped from every command, but only the two list
                        // commands use enableFlag. "#kalman_path x" still sets KalmanPath.
                        if (firstWord[0] == '#')
                        {
                            cmd = firstWord.Remove(0,1);
                        }
                        else
                        {
                            cmd = firstWord;
                            enableFlag = true;
                        }

                        // Splitting on one space and rejoining with one space rebuilds the rest of
                        // the line exactly. "kalman_path C:\My Data" gives
                        // ["kalman_path","C:\My","Data"] and is rebuilt as "C:\My Data". Command
                        // matching is case-sensitive.
                        string[] words = s.Split(' ');

                        if (cmd == "VERSION")
                        {
                            // Only the second word is kept, so a version containing spaces is cut
                            // short.
                            Version.Text = words.Length > 1 ? words[1] : "";
                        }


                        if (cmd == "kalman_path")
                        {
                            string path = "";
                            for (int i = 1; i < words.Length; i++)
                            {
                                path += words[i];
                                if (i < words.Length - 1) path += " ";   //  区切り文字を入れる
                            }
                            KalmanPath.Text = path;
                        }
                        if (cmd == "file_name_for_color_distance")
                        {
                            string path = "";
                            for (int i = 1; i < words.Length; i++)
                            {
                                path += words[i];
                                if (i < words.Length - 1) path += " ";   //  区切り文字を入れる
                            }
                            PathColorDistance.Text = path;
                        }
                        if (cmd == "background_create_path")
                        {
                            string path = "";
                            for (int i = 1; i < words.Length; i++)
                            {
                                path += words[i];
                                if (i < words.Length - 1) path += " ";   //  区切り文字を入れる
                            }
                            PathCreateBackground.Text = path;
                        }
                        if (cmd == "background_path")
                        {
                            string path = "";
                            for (int i = 1; i < words.Length; i++)
                            {
                                path += words[i];
                                if (i < words.Length - 1) path += " ";   //  区切り文字を入れる
                            }
                            // Checked state comes from the marker: "background_path p" adds p
                            // checked, and "#background_path p" adds p unchecked.
                            PathBackground.Items.Add(path, enableFlag);                            
                        }
                        if (cmd == "load_background")
                        {
                            // Only the exact value "1" turns the option on. Any other value, or
                            // none, turns it off.
                            if (words.Length > 1 && words[1] == "1") 
                                LoadBackground.Checked = true;
                            else
                                LoadBackground.Checked = false;
                        }

                        if (cmd == "offline_file_name")
                        {
                            string path = "";
                            for (int i = 1; i < words.Length; i++)
                            {
                                path += words[i];
                                if (i < words.Length - 1) path += " ";   //  区切り文字を入れる
                            }
                            PathOfflineFileName.Items.Add(path, enableFlag);
                        }
                    }
                }
            }
            sr.Close();
        }

        /// <summary>
        /// New folders are added unchecked. Cancel or an empty selection leaves the list unchanged.
        /// </summary>
        private void buttonBPAdd_Click(object sender, EventArgs e)
        {
            DialogResult result = folderBrowserDialogBPOpen.ShowDialog();
            string sPath = folderBrowserDialogBPOpen.SelectedPath;
            if (sPath.Length > 0 && result == DialogResult.OK)
            {
                PathBackground.Items.Add(sPath, false);
            }
        }

        /// <summary>
        /// Does nothing without a selection. Otherwise it opens the browser at the current entry
        /// and replaces that entry only on OK with a non-empty path.
        /// </summary>
        private void buttonBPModify_Click(object sender, EventArgs e)
        {
            int x = PathBackground.SelectedIndex;
            if (x < 0)
            {
                return;
            }
            folderBrowserDialogBPOpen.SelectedPath = PathBackground.Items[x].ToString();
            DialogResult result = folderBrowserDialogBPOpen.ShowDialog();
            string sPath = folderBrowserDialogBPOpen.SelectedPath;
            if (sPath.Length > 0 && result == DialogResult.OK)
            {
                PathBackground.Items[x] = sPath;
            }
        }

        private void buttonBPDelete_Click(object sender, EventArgs e)
        {
            int x = PathBackground.SelectedIndex;
            if (x < 0)
            {
                return;
            }
            PathBackground.Items.RemoveAt(x);
        }

        /// <summary>
        /// Offline entries are chosen with the same folder browser as background paths, so each
        /// entry is a folder path.
        /// </summary>
        private void buttonOFNAdd_Click(object sender, EventArgs e)
        {
            DialogResult result = folderBrowserDialogBPOpen.ShowDialog();
            string sPath = folderBrowserDialogBPOpen.SelectedPath;
            if (sPath.Length > 0 && result == DialogResult.OK)
            {
                PathOfflineFileName.Items.Add(sPath, false);
            }
        }

        private void buttonOFNModify_Click(object sender, EventArgs e)
        {
            int x = PathOfflineFileName.SelectedIndex;
            if (x < 0)
            {
                return;
            }
            // Pre-selecting the current value lets the user start browsing from the existing
            // entry.
            folderBrowserDialogBPOpen.SelectedPath = PathOfflineFileName.Items[x].ToString();
            DialogResult result = folderBrowserDialogBPOpen.ShowDialog();
            string sPath = folderBrowserDialogBPOpen.SelectedPath;
            if (sPath.Length > 0 && result == DialogResult.OK)
            {
                PathOfflineFileName.Items[x] = sPath;
            }
        }

        private void buttonOFNDelete_Click(object sender, EventArgs e)
        {
            int x = PathOfflineFileName.SelectedIndex;
            if (x < 0)
            {
                return;
            }
            PathOfflineFileName.Items.RemoveAt(x);
        }

        /// <summary>
        /// Writes the settings back in a fixed order, whatever order the loaded file had. The
        /// Version box is disabled, so its text is whatever the last load set, or empty.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            saveFileDialog1.FileName = ConfigFilename;
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                return;

            // CreateText replaces any existing file at this path.
            System.IO.StreamWriter sw = System.IO.File.CreateText(saveFileDialog1.FileName);
            // Remembered only after the file was created, so a cancelled dialog keeps the previous
            // name.
            ConfigFilename = saveFileDialog1.FileName;

            sw.WriteLine("VERSION " + Version.Text);
            sw.WriteLine("kalman_path " + KalmanPath.Text);
            sw.WriteLine("file_name_for_color_distance " + PathColorDistance.Text);
            sw.WriteLine("background_create_path " + PathCreateBackground.Text);

            for (int i = 0; i < PathBackground.Items.Count; i++)
            {
                if (PathBackground.GetItemChecked(i) == true)
                {
                    sw.WriteLine("background_path " + PathBackground.Items[i]);
                }
                else
                {
                    // The '#' prefix is how an unchecked entry survives a round trip. The loader
                    // reads it back as unchecked.
                    sw.WriteLine("#background_path " + PathBackground.Items[i]);
                }
            }
            // Writes 1 or 0. The loader treats only "1" as on, so both values round-trip.
            if (LoadBackground.Checked)
                sw.WriteLine("load_background 1");
            else
                sw.WriteLine("load_background 0");

            // Written after load_background, mirroring the background list above.
            for (int i = 0; i < PathOfflineFileName.Items.Count; i++)
            {
                if (PathOfflineFileName.GetItemChecked(i) == true)
                {
                    sw.WriteLine("offline_file_name " + PathOfflineFileName.Items[i]);
                }
                else
                {
                    sw.WriteLine("#offline_file_name " + PathOfflineFileName.Items[i]);
                }
            }
            sw.Close();
        }
    }
}
