// Stand-in for TesseractOCR.Engine and Page: each Process call runs the tesseract command-line
// program on the image with the engine's data folder and languages and reads its TSV output
// (text, layout, confidences). When the program fails, the call fails with its message.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TesseractOCR.Enums;
using TesseractOCR.Layout;

namespace TesseractOCR
{
    public sealed class Engine : IDisposable
    {
        private readonly string _dataPath;
        private readonly string _languages;
        private readonly EngineMode _engineMode;
        private bool _disposed;

        /// <summary>
        /// Program that is run; "tesseract" from the PATH unless set.
        /// </summary>
        public static string ProgramPath { get; set; } = "tesseract";

        public Engine(string dataPath, string languages, EngineMode engineMode)
        {
            if (!Directory.Exists(dataPath))
                throw new DirectoryNotFoundException($"Tesseract data folder '{dataPath}' does not exist.");
            _dataPath = dataPath;
            _languages = languages;
            _engineMode = engineMode;
        }

        /// <summary>
        /// The library runs tesseract in-process through its native binding. This stub writes the
        /// image to a temporary file, starts ProgramPath, and parses the program's TSV. A non-zero
        /// exit code throws InvalidOperationException with the program's error output.
        /// </summary>
        public Page Process(Pix.Image image, PageSegMode pageSegMode)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(Engine));
            if (image?.Data == null)
                throw new ArgumentNullException(nameof(image));

            string input = Path.Combine(Path.GetTempPath(), "tesseract-" + Guid.NewGuid().ToString("N"));
            try
            {
                File.WriteAllBytes(input, image.Data);
                var start = new ProcessStartInfo(ProgramPath)
                {
                    Arguments = $"\"{input}\" stdout --tessdata-dir \"{_dataPath}\" -l {_languages} --oem {(int)_engineMode} --psm {(int)pageSegMode} tsv",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    StandardOutputEncoding = Encoding.UTF8
                };
                using var process = System.Diagnostics.Process.Start(start);
                var error = process.StandardError.ReadToEndAsync();
                string tsv = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException($"Tesseract failed ({process.ExitCode}): {error.Result}");
                return Page.FromTsv(tsv);
            }
            finally
            {
                if (File.Exists(input))
                    File.Delete(input);
            }
        }

        /// <summary>
        /// The library frees its native tesseract instance here. This stub holds none, so it only
        /// marks itself disposed, and Process then throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
        }
    }

    public sealed class Page : IDisposable
    {
        private Page(List<Block> layout, string text, float meanConfidence)
        {
            Layout = layout;
            Text = text;
            MeanConfidence = meanConfidence;
        }

        public IEnumerable<Block> Layout { get; }

        public string Text { get; }

        /// <summary>
        /// Mean confidence of the recognised words, 0 to 1.
        /// </summary>
        public float MeanConfidence { get; }

        /// <summary>
        /// TSV columns: level, page_num, block_num, par_num, line_num, word_num, left, top, width,
        /// height, conf, text. Levels: 2 block, 3 paragraph, 4 line, 5 word.
        /// </summary>
        internal static Page FromTsv(string tsv)
        {
            var blocks = new List<Block>();
            var words = new List<float>();
            var text = new StringBuilder();
            Block block = null;
            Paragraph paragraph = null;
            TextLine line = null;

            foreach (string row in tsv.Split('\n').Skip(1))
            {
                string[] cells = row.TrimEnd('\r').Split('\t');
                if (cells.Length < 11 || !int.TryParse(cells[0], out int level))
                    continue;
                var box = new Rect(ToInt(cells[6]), ToInt(cells[7]), ToInt(cells[8]), ToInt(cells[9]));
                switch (level)
                {
                    case 2:
                        block = new Block { BoundingBox = box };
                        blocks.Add(block);
                        paragraph = null;
                        line = null;
                        break;
                    case 3:
                        paragraph = new Paragraph { BoundingBox = box };
                        block?.Paragraphs.Add(paragraph);
                        line = null;
                        break;
                    case 4:
                        if (line != null)
                            text.AppendLine(line.Text);
                        line = new TextLine { BoundingBox = box };
                        paragraph?.TextLines.Add(line);
                        break;
                    case 5:
                        string word = cells.Length > 11 ? cells[11] : string.Empty;
                        float confidence = float.Parse(cells[10], NumberStyles.Float, CultureInfo.InvariantCulture);
                        if (line == null || string.IsNullOrWhiteSpace(word) || confidence < 0)
                            break;
                        line.Words.Add(word);
                        line.WordConfidences.Add(confidence);
                        words.Add(confidence);
                        break;
                }
            }
            if (line != null)
                text.AppendLine(line.Text);

            return new Page(blocks, text.ToString(), words.Count == 0 ? 0f : words.Average() / 100f);
        }

        private static int ToInt(string value) => int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : 0;

        public void Dispose()
        {
        }
    }
}
