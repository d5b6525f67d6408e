/*
 * Turns a note into PDF bytes in two stages. RtfToText walks the RTF one character at a time,
 * keeping body text and tracking group nesting. TextToPdf then wraps that text into fixed-width
 * lines, cuts them into pages and writes a minimal PDF 1.4 file by hand. Its cross-reference table
 * is built from byte offsets recorded while writing. Input that does not start with {\rtf goes
 * straight to the second stage as plain text. Every byte is written as Latin-1, so character
 * counts and byte offsets agree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Turns the RTF notes the server keeps into a PDF the viewer can show: the RTF's plain text
    /// (paragraphs, tabs and escaped characters kept, formatting dropped) set in Helvetica on A4
    /// pages, lines wrapped at the right margin.
    /// </summary>
    public static class RtfPdfHelper
    {
        /// <summary>
        /// Sizes are in PDF points at 72 per inch, so 595 by 842 is A4, with the same 50-point
        /// margin on all four sides.
        /// </summary>
        private const float PageWidth = 595F, PageHeight = 842F, Margin = 50F, FontSize = 11F, LineHeight = 14F;
        /// <summary>
        /// Average Helvetica glyph width as a share of the font size, used to wrap lines.
        /// </summary>
        private const float AverageCharWidth = 0.5F;

        /// <summary>
        /// Returns the PDF at position 0, or null when the text is empty.
        /// </summary>
        public static Stream RtfToPdfStream(string rtf)
        {
            // Only null or "" return null; whitespace-only input still yields a PDF.
            if (string.IsNullOrEmpty(rtf))
                return null;
            string text = rtf.TrimStart().StartsWith("{\\rtf") ? RtfToText(rtf) : rtf;
            var stream = new MemoryStream(TextToPdf(text));
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Plain text of an RTF document. Destinations that hold no body text (font and colour
        /// tables, styles, pictures, \* groups) are skipped.
        /// </summary>
        public static string RtfToText(string rtf)
        {
            // A control word from this set marks its whole enclosing group as skipped.
            var skipped = new HashSet<string> { "fonttbl", "colortbl", "stylesheet", "info", "pict", "header", "footer", "listtable", "listoverridetable", "themedata", "colorschememapping", "latentstyles", "datastore", "xmlnstbl", "rsidtbl", "generator" };
            var text = new StringBuilder();
            // Each { saves the current skip flag and each } restores it, so skipping that starts
            // inside a group ends when that group closes; a } with nothing saved clears skip.
            var skipStack = new Stack<bool>();
            bool skip = false;
            int ucSkip = 1, pendingSkip = 0;
            var ansi = Encoding.Latin1;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{')
                {
                    skipStack.Push(skip);
                    continue;
                }
                if (c == '}')
                {
                    skip = skipStack.Count > 0 && skipStack.Pop();
                    continue;
                }
                // Raw line breaks are not text in RTF; paragraphs come only from control words
                // such as \par.
                if (c == '\r' || c == '\n')
                    continue;
                if (c != '\\')
                {
                    if (pendingSkip > 0)
                        pendingSkip--;
                    else if (!skip)
                        text.Append(c);
                    continue;
                }
                // A lone backslash at the very end stops parsing.
                if (i + 1 >= rtf.Length)
                    break;
                char next = rtf[i + 1];
                if (next == '\\' || next == '{' || next == '}')
                {
                    if (!skip)
                        text.Append(next);
                    i++;
                    continue;
                }
                // \* starts an optional destination, and it is skipped until its group closes.
                if (next == '*')
                {
                    skip = true;
                    i++;
                    continue;
                }
                if (next == '\'')
                {
                    // The check requires both hex digits to exist. Whether the byte parses or not,
                    // i += 3 plus the loop step moves past all four characters, so \'41 yields 'A'
                    // and resumes after the 1.
                    if (i + 3 < rtf.Length && byte.TryParse(rtf.Substring(i + 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte b))
                    {
                        if (pendingSkip > 0)
                            pendingSkip--;
                        else if (!skip)
                            text.Append(ansi.GetString(new[] { b }));
                    }
                    i += 3;
                    continue;
                }
                // Control symbols other than \~ (non-breaking space, kept as a space) are dropped
                // along with their one character.
                if (!char.IsLetter(next))
                {
                    if (next == '~' && !skip)
                        text.Append(' ');
                    i++;
                    continue;
                }
                // A control word is its letters, then an optional signed number, then at most one
                // space that belongs to it: "\fs24 Hi" gives word fs, param 24, and scanning
                // resumes at H.
                int start = i + 1, j = start;
                while (j < rtf.Length && char.IsLetter(rtf[j]))
                    j++;
                string word = rtf.Substring(start, j - start);
                int numStart = j;
                if (j < rtf.Length && (rtf[j] == '-' || char.IsDigit(rtf[j])))
                {
                    j++;
                    while (j < rtf.Length && char.IsDigit(rtf[j]))
                        j++;
                }
                int? param = j > numStart ? int.Parse(rtf.Substring(numStart, j - numStart), CultureInfo.InvariantCulture) : (int?)null;
                if (j < rtf.Length && rtf[j] == ' ')
                    j++;
                // The loop's i++ then lands on j, the first character after the control word.
                i = j - 1;

                // Control words not listed below, such as \b or \fs24, produce no text.
                if (skipped.Contains(word))
                    skip = true;
                else if (skip)
                    continue;
                else if (word == "par" || word == "line" || word == "sect" || word == "page")
                    text.Append('\n');
                else if (word == "tab" || word == "cell")
                    text.Append('\t');
                else if (word == "row")
                    text.Append('\n');
                else if (word == "uc" && param.HasValue)
                    ucSkip = param.Value;
                else if (word == "u" && param.HasValue)
                {
                    text.Append((char)(param.Value < 0 ? param.Value + 65536 : param.Value));
                    pendingSkip = ucSkip;
                }
            }
            // Only leading and trailing newlines are trimmed; spaces and inner blank lines stay.
            return text.ToString().Trim('\n');
        }

        private static byte[] TextToPdf(string text)
        {
            // maxChars = 495 / 5.5 = 90 characters per line, and linesPerPage = 742 / 14 = 53
            // lines per page.
            int maxChars = (int)((PageWidth - 2 * Margin) / (FontSize * AverageCharWidth));
            int linesPerPage = (int)((PageHeight - 2 * Margin) / LineHeight);
            var lines = new List<string>();
            // Tabs become four spaces before wrapping, so they count toward the line width.
            foreach (var paragraph in text.Replace("\t", "    ").Split('\n'))
            {
                string rest = paragraph;
                do
                {
                    // The search runs backward from index maxChars, so a space exactly there still
                    // gives a 90-character line. An empty paragraph gives cut 0, which stays 0
                    // through the fallback and adds one blank line.
                    int cut = rest.Length <= maxChars ? rest.Length : rest.LastIndexOf(' ', maxChars);
                    if (cut <= 0)
                        cut = Math.Min(maxChars, rest.Length);
                    lines.Add(rest.Substring(0, cut));
                    // The space at the cut is dropped, along with any spaces that would start the
                    // next line.
                    rest = rest.Substring(cut).TrimStart(' ');
                }
                while (rest.Length > 0);
            }
            // Lines are grouped by index / 53, so 120 lines make pages of 53, 53 and 14.
            var pages = lines.Select((l, n) => (l, n)).GroupBy(x => x.n / linesPerPage, x => x.l).Select(g => g.ToList()).ToList();
            if (pages.Count == 0)
                pages.Add(new List<string>());

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream per page.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, n) => (4 + 2 * n) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            var latin = Encoding.Latin1;
            for (int n = 0; n < pages.Count; n++)
            {
                var content = new StringBuilder();
                // The first baseline is at 842 - 50 - 11 = 781 points from the bottom; each T*
                // then moves down by the 14-point leading.
                content.Append(FormattableString.Invariant($"BT /F1 {FontSize} Tf {LineHeight} TL {Margin} {PageHeight - Margin - FontSize} Td\n"));
                foreach (var line in pages[n])
                    content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET");
                // Page n is object 4 + 2n and its content stream is object 5 + 2n, for example 4
                // and 5, then 6 and 7, matching the Kids list above.
                objects.Add(FormattableString.Invariant($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {PageWidth} {PageHeight}] /Resources << /Font << /F1 3 0 R >> >> /Contents {5 + 2 * n} 0 R >>"));
                // /Length counts the content's Latin-1 bytes, excluding the line breaks around the
                // stream keywords.
                objects.Add("<< /Length " + latin.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
            }

            var pdf = new MemoryStream();
            var offsets = new List<long>();
            void Write(string s) { var bytes = latin.GetBytes(s); pdf.Write(bytes, 0, bytes.Length); }
            Write("%PDF-1.4\n");
            for (int n = 0; n < objects.Count; n++)
            {
                // Each offset is taken just before its object is written. The xref table needs
                // byte positions, so all output goes through Latin-1 at one byte per character.
                offsets.Add(pdf.Position);
                Write((n + 1) + " 0 obj\n" + objects[n] + "\nendobj\n");
            }
            long xref = pdf.Position;
            // Entry 0 is the standard free-list head, so the table has objects.Count + 1 entries,
            // each exactly 20 bytes long.
            Write("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                Write(offset.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
            // startxref points at the byte offset of the xref keyword recorded above.
            Write("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return pdf.ToArray();
        }

        /// <summary>
        /// A PDF string literal's text; characters outside Latin-1 become '?'.
        /// </summary>
        private static string Escape(string line)
        {
            var sb = new StringBuilder();
            foreach (char c in line)
            {
                // Backslash-escaping these three characters stops a parenthesis in the text from
                // ending the string literal early.
                if (c == '(' || c == ')' || c == '\\')
                    sb.Append('\\').Append(c);
                else
                    sb.Append(c > 255 ? '?' : c);
            }
            return sb.ToString();
        }
    }
}
