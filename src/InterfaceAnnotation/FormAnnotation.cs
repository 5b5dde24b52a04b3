/*
 * A window for tagging a corpus one document at a time. The user picks a categories file and a
 * corpus file, and one checkbox is built per thematic. Each press of the bottom button saves the
 * checked tags through the controller, clears the boxes and shows the next document's title and
 * content. The controller must be set with setController before any load, since every action goes
 * through it. When the queue empties, the button is disabled and an end message shows.
 */
using System;
using System.Windows.Forms;
using InterfaceAnnotation.Control;

namespace InterfaceAnnotation
{
    public class FormAnnotation : Form
    {
        private InterfaceAnnotationAppLogic controller;
        /// <summary>
        /// Checkboxes are added in the order of controller.thematics, so a checkbox's index is its
        /// thematic's index.
        /// </summary>
        private FlowLayoutPanel panelThematics = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 250, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
        public Label labelTitle = new Label { Dock = DockStyle.Top, Height = 30 };
        public TextBox textContent = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        public Button buttonNext = new Button { Dock = DockStyle.Bottom, Text = "Save and next" };

        public FormAnnotation()
        {
            Text = "InterfaceAnnotation";
            Width = 900;
            Height = 600;
            Button buttonLoad = new Button { Dock = DockStyle.Top, Text = "Load categories and corpus..." };
            buttonLoad.Click += buttonLoad_Click;
            buttonNext.Click += buttonNext_Click;
            // The Fill text box comes first so it is docked last and takes the space the edge
            // controls leave.
            Controls.AddRange(new System.Windows.Forms.Control[] { textContent, panelThematics, labelTitle, buttonLoad, buttonNext });
        }

        public void setController(InterfaceAnnotationAppLogic controller)
        {
            this.controller = controller;
        }

        public CheckBox GetCheckboxForThematicIndex(int index)
        {
            // The cast holds because LoadFiles puts only checkboxes in this panel; an index past
            // the last one throws.
            return (CheckBox)panelThematics.Controls[index];
        }

        private static String askFile(String title)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Title = title })
            {
                // Cancelling gives null, which makes buttonLoad_Click stop without loading.
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        private void buttonLoad_Click(object sender, EventArgs e)
        {
            String categoriesFile = askFile("Categories file");
            if (categoriesFile == null) return;
            String corpusFile = askFile("Corpus file");
            if (corpusFile == null) return;
            LoadFiles(categoriesFile, corpusFile);
        }

        public void LoadFiles(String categoriesFile, String corpusFile)
        {
            controller.Load(categoriesFile, corpusFile);
            // Clearing first keeps a second load from adding checkboxes next to the old ones.
            panelThematics.Controls.Clear();
            foreach (String thematic in controller.thematics)
            {
                panelThematics.Controls.Add(new CheckBox { Text = thematic, AutoSize = true });
            }
            showNextDocument();
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            try
            {
                SaveAndNext();
            }
            catch (InvalidOperationException ex)
            {
                // Pressing the button before a load reaches LoadNextFile, which refuses with this
                // exception type, so the refusal shows as a message box.
                MessageBox.Show(ex.Message);
            }
        }

        public void SaveAndNext()
        {
            if (controller.ready) controller.SaveCurrentTags();
            // Boxes are reset only after the save, which takes the tags from them.
            foreach (CheckBox checkbox in panelThematics.Controls) checkbox.Checked = false;
            showNextDocument();
        }

        // LoadNextFile throws before a load and on an empty queue: the window stops after the last document.
        private void showNextDocument()
        {
            if (controller.ready && controller.docs.Count == 0)
            {
                labelTitle.Text = "All documents are tagged.";
                textContent.Text = "";
                buttonNext.Enabled = false;
                return;
            }
            controller.LoadNextFile();
            labelTitle.Text = controller.currentDoc.Item1;
            textContent.Text = controller.currentDoc.Item2;
            buttonNext.Enabled = true;
        }
    }
}
