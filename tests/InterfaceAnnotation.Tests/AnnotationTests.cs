/*
 * These xUnit tests drive the form and its controller end to end on files written to a fresh
 * temporary folder. They cover loading, checkbox building, saving tags to a timestamped output
 * file, stopping after the last document, the refusal before a load, and the semicolon CSV
 * reader's quoting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using InterfaceAnnotation;
using InterfaceAnnotation.Control;
using synapse.utilities;
using Xunit;

namespace InterfaceAnnotation.Tests
{
    public class AnnotationTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder, form and
        /// controller.
        /// </summary>
        private String dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private FormAnnotation form = new FormAnnotation();
        private InterfaceAnnotationAppLogic controller;

        public AnnotationTests()
        {
            controller = new InterfaceAnnotationAppLogic(form);
        }

        private String write(String name, String content)
        {
            String path = Path.Combine(dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        private String load(String corpus)
        {
            String corpusFile = write("corpus.csv", corpus);
            // Themes are sport, politics and science, so checkbox indexes 0, 1 and 2 stand for
            // them in that order.
            form.LoadFiles(write("themes.txt", "sport\npolitics\nscience\n"), corpusFile);
            return corpusFile;
        }

        [Fact]
        public void LoadMakesOneCheckboxPerThemeAndShowsFirstDocument()
        {
            load("title;content\nfirst;one\nsecond;two\n");
            Assert.Equal("politics", form.GetCheckboxForThematicIndex(1).Text);
            Assert.Equal("science", form.GetCheckboxForThematicIndex(2).Text);
            Assert.Throws<ArgumentOutOfRangeException>(() => form.GetCheckboxForThematicIndex(3));
            Assert.Equal("first", form.labelTitle.Text);
            Assert.Equal("one", form.textContent.Text);
        }

        [Fact]
        public void SavedTagsReadBackUnchangedIn24HourFile()
        {
            // The output name carries the minute, so the times taken before and after loading
            // cover a minute change during the test.
            String before = DateTime.Now.ToString("yyMMdd-HHmm");
            // Doubled quotes escape a quote and a quoted semicolon stays in its field, so the
            // first row checks that both survive a save and read-back.
            String corpusFile = load("title;content\n\"a 5\"\" TV\";\"a 5\"\" screen; big\"\nsecond;two\nsecond;three\n");
            String after = DateTime.Now.ToString("yyMMdd-HHmm");
            form.GetCheckboxForThematicIndex(0).Checked = true;
            form.GetCheckboxForThematicIndex(2).Checked = true;
            form.SaveAndNext();
            Assert.False(form.GetCheckboxForThematicIndex(0).Checked);
            Assert.Equal("second", form.labelTitle.Text);
            form.GetCheckboxForThematicIndex(0).Checked = true;
            // The second document is saved twice, first with sport and then with politics; the
            // test expects one row holding only the later tags.
            controller.SaveCurrentTags();
            form.GetCheckboxForThematicIndex(0).Checked = false;
            form.GetCheckboxForThematicIndex(1).Checked = true;
            form.SaveAndNext();
            // The third document is saved with no box checked, which must give an empty tag field.
            form.SaveAndNext();

            String output = Assert.Single(Directory.GetFiles(dir, "corpus.csv.*.csv"));
            Assert.Contains(output, new[] { corpusFile + "." + before + ".csv", corpusFile + "." + after + ".csv" });
            List<List<String>> rows = new SimpleCSV(';').readCSV(output);
            Assert.Equal(3, rows.Count);
            // Several tags are joined with a comma and a space.
            Assert.Equal(new List<String> { "a 5\" TV", "a 5\" screen; big", "sport, science" }, rows[0]);
            Assert.Equal(new List<String> { "second", "two", "politics" }, rows[1]);
            Assert.Equal(new List<String> { "second", "three", "" }, rows[2]);
        }

        [Fact]
        public void StopsAfterLastDocument()
        {
            load("title;content\nonly;one\n");
            form.SaveAndNext();
            Assert.Equal("All documents are tagged.", form.labelTitle.Text);
            Assert.False(form.buttonNext.Enabled);
        }

        [Fact]
        public void LoadNextFileBeforeLoadIsRefused()
        {
            InvalidOperationException ex = Assert.Throws<InvalidOperationException>(() => controller.LoadNextFile());
            Assert.Equal("Not ready. Load a model and a corpus first.", ex.Message);
        }

        [Fact]
        public void SimpleCSVReadsQuotesHeaderCrlfAndLastLine()
        {
            String file = write("rules.csv", "title;content\r\n\"a;b\";\"say \"\"hi\"\"\"\r\nlast;x");
            // The true argument drops the header line, so only two data rows remain; the last line
            // has no line ending and must still be read.
            List<List<String>> rows = new SimpleCSV(';').readCSV(file, true);
            Assert.Equal(2, rows.Count);
            Assert.Equal(new List<String> { "a;b", "say \"hi\"" }, rows[0]);
            Assert.Equal(new List<String> { "last", "x" }, rows[1]);
        }
    }
}
