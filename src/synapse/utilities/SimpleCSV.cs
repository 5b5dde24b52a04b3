/*
 * Reads a delimited text file into rows of cell strings, where quoted cells can hold separators
 * and line breaks. The encoding defaults to code page 1252 unless setEncoding replaces it before a
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace synapse.utilities
{
    public class SimpleCSV
    {
        Encoding encoding;

        char separator;
        /// <summary>
        /// Strips one pair of outer quotes, then turns doubled quotes into single ones, so "a""b"
        /// becomes a""b and then a"b. A lone quote is kept because it is shorter than two
        /// characters.
        /// </summary>
        private static String formatCell(String cell)
        {
            if (cell.Length > 1 && cell[0]=='"' && cell[cell.Length-1]=='"')
            {
                cell = cell.Substring(1, cell.Length - 2);
            }
            return cell.Replace("\"\"", "\"");
        }

        public void setEncoding(Encoding encoding)
        {
            this.encoding = encoding;
        }

        public SimpleCSV(char separator = ';')
        {
            this.separator = separator;
            this.encoding = Encoding.GetEncoding(1252);
        }

        public List<List<String>> readCSV(String csvFile, bool ignoreFirstLine = false)
        {
            List<List<String>> result = new List<List<string>>();
            String content = File.ReadAllText(csvFile, this.encoding);
            List<String> line = new List<string>();
            bool inString = false;
            StringBuilder cell = new StringBuilder();

            // Counts physical rows only so that the header can be dropped when ignoreFirstLine is
            // set.
            int lineIndex = 1;
            for(int i=0; i < content.Length; i++)
            {
                if (content[i] == separator && !inString)
                {
                    line.Add(formatCell(cell.ToString()));
                    cell.Clear();
                }
                else if (content[i] == '\r' && !inString) { continue; } 
                else if (content[i]=='\n' && !inString)
                {
                    line.Add(formatCell(cell.ToString()));
                    cell.Clear();
                    if (!(lineIndex==1 && ignoreFirstLine)) {
                        result.Add(line);
                    }
                    line = new List<string>();
                    lineIndex += 1;
                }
                else
                {
                    // Quote characters stay in the cell for formatCell to strip. Each one flips
                    // inString, so a doubled quote leaves the state unchanged, and separators, \r
                    // and \n inside quotes are kept as text.
                    cell.Append(content[i]);
                    if (content[i] == '"') { inString = !inString; }
                }
            }
            // Picks up a last row that has no trailing newline; a file ending in \n leaves both
            // empty and adds no blank row, while an empty line in the middle still yields a row
            // with one empty cell.
            if (cell.Length > 0 || line.Count > 0)
            {
                line.Add(formatCell(cell.ToString()));
                if (!(lineIndex==1 && ignoreFirstLine)) {
                    result.Add(line);
                }
            }
            return result;
        }

    }
}
