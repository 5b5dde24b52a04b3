/*
 * Runs an annotation session. Corpus rows and a list of themes are loaded from semicolon CSV
 * files, and documents are handed out one at a time from a queue. The themes ticked on the form
 * for the current document are recorded and written out. The constructor links the form and this
 * controller. Load must run before LoadNextFile, which sets the document that SaveCurrentTags
 * files the checkbox states under. Every save rewrites the whole output file from all documents
 * tagged so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using synapse.utilities;

namespace InterfaceAnnotation.Control
{

    public class InterfaceAnnotationAppLogic
    {
        private FormAnnotation form;
        public bool ready;
        private String outputFile;
        public List<String> thematics = new List<string>();

        // Tuple<DocumentTitle,DocumentContent>
        public Tuple<String, String> currentDoc = null;
        /// <summary>
        /// Load fills this in corpus order; Dequeue throws InvalidOperationException once it is
        /// empty, so LoadNextFile fails past the last document.
        /// </summary>
        public Queue<Tuple<String, String>> docs = new Queue<Tuple<string, string>>();
        // (DocumentTitle, DocumentContent), Thematics
        public Dictionary<Tuple<String, String>, List<String>> thematizedDocs = new Dictionary<Tuple<String, String>, List<String>>();

        public InterfaceAnnotationAppLogic(FormAnnotation form)
        {
            this.form = form;
            this.form.setController(this);
            ready = false;
        }

        public void Load(String categoriesFile, String corpusFile)
        {
            SimpleCSV csv = new SimpleCSV(';');
            // The corpus has a header row, which is skipped; every other row needs at least two
            // cells, title then content, or indexing throws.
            List<List<String>> corpus = csv.readCSV(corpusFile, true);
            foreach(List<String> csvLine in corpus)
            {
                docs.Enqueue(new Tuple<String, String>(csvLine[0], csvLine[1]));
            }

            List<List<String>> thematicsFromCsv = csv.readCSV(categoriesFile, false);
            foreach(List<String> csvLine in thematicsFromCsv)
            {
                thematics.Add(csvLine[0]);
            }
            // The output sits beside the corpus, so corpus.csv becomes corpus.csv.yyMMdd-HHmm.csv;
            // two loads within the same minute get the same name.
            this.outputFile = corpusFile + "." + DateTime.Now.ToString("yyMMdd-HHmm") + ".csv";
            ready = true;
        }

        public void LoadNextFile()
        {
            if (!ready) throw new InvalidOperationException("Not ready. Load a model and a corpus first.");
            currentDoc = docs.Dequeue();
        }

        public void SaveCurrentTags()
        {
            List<String> selectedThematics = new List<string>();
            // Checkbox index i is read as theme i, so the form must build its boxes in the same
            // order as this list.
            for(int i=0; i<thematics.Count; i++)
            {
                if (form.GetCheckboxForThematicIndex(i).Checked)
                    selectedThematics.Add(thematics[i]);
            }
            // A document saved again keeps its latest tags; documents that share a title stay apart.
            thematizedDocs[currentDoc] = selectedThematics;
            saveToFile();
        }

        public void saveToFile()
        {
            StringBuilder csvContent = new StringBuilder();
            foreach(Tuple<String, String> doc in thematizedDocs.Keys)
            {
                String thematics = String.Join(", ", thematizedDocs[doc]);
                // Each row holds the quoted title and content with inner quotes doubled, then the
                // themes joined by ", " and left unquoted; a title He said "hi" is written as "He
                // said ""hi""".
                csvContent.AppendLine(String.Format("\"{0}\";\"{1}\";{2}", doc.Item1.Replace("\"","\"\""), doc.Item2.Replace("\"","\"\""), thematics));
            }
            System.IO.File.WriteAllText(outputFile, csvContent.ToString());
        }

    }
}
