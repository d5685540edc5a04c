// Stand-in for the foobar2000 player (a host program, not rebuilt here): its title formatting.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace foobar2000
{
    /// <summary>
    /// A compiled title format: literal text, 'quoted text', %field%, [optional part] and
    /// $function(arg,...) with if, if2, if3, upper and lower. A part's value counts as found when a
    /// field in it had a value; [..] and the if functions test that.
    /// </summary>
    public sealed class TitleFormat
    {
        private delegate string Part(MediaItem item, out bool found);

        private readonly Part m_root;
        private readonly string m_text;
        private int m_pos;

        private TitleFormat(string text)
        {
            m_text = text;
            m_root = ParseSequence("");
        }

        public static bool TryCompile(string text, out TitleFormat script, out string error)
        {
            try
            {
                script = new TitleFormat(text ?? "");
                error = null;
                return true;
            }
            catch (FormatException ex)
            {
                script = null;
                error = ex.Message;
                return false;
            }
        }

        public string Format(MediaItem item)
        {
            bool found;
            return m_root(item, out found);
        }

        /// <summary>Like Format, but empty when no field of the format had a value.</summary>
        public string FormatIfFound(MediaItem item)
        {
            bool found;
            string text = m_root(item, out found);
            return found ? text : "";
        }

        private Part ParseSequence(string stops)
        {
            List<Part> parts = new List<Part>();
            StringBuilder literal = new StringBuilder();
            while (m_pos < m_text.Length && stops.IndexOf(m_text[m_pos]) < 0)
            {
                char c = m_text[m_pos++];
                if (c == '\'')
                {
                    int end = m_text.IndexOf('\'', m_pos);
                    if (end < 0)
                    {
                        throw new FormatException("unterminated quote at " + (m_pos - 1));
                    }
                    literal.Append(end == m_pos ? "'" : m_text.Substring(m_pos, end - m_pos));
                    m_pos = end + 1;
                    continue;
                }
                if (c != '%' && c != '[' && c != '$')
                {
                    if (c == ']' || c == ')' || c == ',')
                    {
                        throw new FormatException("unexpected '" + c + "' at " + (m_pos - 1));
                    }
                    literal.Append(c);
                    continue;
                }
                if (literal.Length > 0)
                {
                    parts.Add(Literal(literal.ToString()));
                    literal.Clear();
                }
                if (c == '%')
                {
                    parts.Add(ParseField());
                }
                else if (c == '[')
                {
                    parts.Add(ParseOptional());
                }
                else
                {
                    parts.Add(ParseFunction());
                }
            }
            if (literal.Length > 0)
            {
                parts.Add(Literal(literal.ToString()));
            }
            return (MediaItem item, out bool found) =>
            {
                StringBuilder result = new StringBuilder();
                found = false;
                foreach (Part part in parts)
                {
                    bool partFound;
                    result.Append(part(item, out partFound));
                    found |= partFound;
                }
                return result.ToString();
            };
        }

        private static Part Literal(string text)
        {
            return (MediaItem item, out bool found) =>
            {
                found = false;
                return text;
            };
        }

        private Part ParseField()
        {
            int end = m_text.IndexOf('%', m_pos);
            if (end < 0)
            {
                throw new FormatException("unterminated field at " + (m_pos - 1));
            }
            string name = m_text.Substring(m_pos, end - m_pos);
            m_pos = end + 1;
            return (MediaItem item, out bool found) =>
            {
                string value = Field(item, name);
                found = value != null;
                return value ?? "?";
            };
        }

        private Part ParseOptional()
        {
            Part inner = ParseSequence("]");
            Expect(']');
            return (MediaItem item, out bool found) =>
            {
                string text = inner(item, out found);
                return found ? text : "";
            };
        }

        private Part ParseFunction()
        {
            int start = m_pos;
            while (m_pos < m_text.Length && (char.IsLetterOrDigit(m_text[m_pos]) || m_text[m_pos] == '_'))
            {
                m_pos++;
            }
            string name = m_text.Substring(start, m_pos - start).ToLowerInvariant();
            Expect('(');
            List<Part> args = new List<Part>();
            if (m_pos < m_text.Length && m_text[m_pos] == ')')
            {
                m_pos++;
            }
            else
            {
                do
                {
                    args.Add(ParseSequence(",)"));
                }
                while (m_pos < m_text.Length && m_text[m_pos++] == ',');
                if (m_text[m_pos - 1] != ')')
                {
                    throw new FormatException("missing ')' after $" + name);
                }
            }
            // Only if, if2, if3, upper and lower are known here, and any other function name fails
            // the whole compile, so TryCompile returns false with this message. foobar2000 has
            // many more functions, and it renders an unknown one as the text [UNKNOWN FUNCTION] in
            // place of failing.
            switch (name)
            {
                case "if":
                    CheckCount(name, args, 2, 3);
                    return (MediaItem item, out bool found) =>
                    {
                        bool test;
                        args[0](item, out test);
                        if (test)
                        {
                            return args[1](item, out found);
                        }
                        found = false;
                        return args.Count > 2 ? args[2](item, out found) : "";
                    };
                case "if2":
                case "if3":
                    CheckCount(name, args, 2, name == "if2" ? 2 : int.MaxValue);
                    return (MediaItem item, out bool found) =>
                    {
                        string text = "";
                        for (int i = 0; i < args.Count; i++)
                        {
                            text = args[i](item, out found);
                            if (found)
                            {
                                return text;
                            }
                        }
                        found = false;
                        return text;
                    };
                case "upper":
                case "lower":
                    CheckCount(name, args, 1, 1);
                    return (MediaItem item, out bool found) =>
                    {
                        string text = args[0](item, out found);
                        return name == "upper" ? text.ToUpperInvariant() : text.ToLowerInvariant();
                    };
                default:
                    throw new FormatException("unknown function $" + name);
            }
        }

        private static void CheckCount(string name, List<Part> args, int min, int max)
        {
            if (args.Count < min || args.Count > max)
            {
                throw new FormatException("wrong number of arguments to $" + name);
            }
        }

        private void Expect(char c)
        {
            if (m_pos >= m_text.Length || m_text[m_pos] != c)
            {
                throw new FormatException("expected '" + c + "' at " + m_pos);
            }
            m_pos++;
        }

        private static string Field(MediaItem item, string name)
        {
            string value;
            if (item.Tags.TryGetValue(name, out value))
            {
                return value;
            }
            switch (name.ToLowerInvariant())
            {
                case "title":
                    return System.IO.Path.GetFileNameWithoutExtension(item.Path);
                case "path":
                    return item.Path;
                case "subsong":
                    return item.Subsong.ToString(CultureInfo.InvariantCulture);
                case "length_seconds":
                    return ((int)item.Length).ToString(CultureInfo.InvariantCulture);
                default:
                    return null;
            }
        }
    }
}
