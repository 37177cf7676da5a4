// Stand-in for NVelocity (not served): the template language as far as the project's Search.sql needs it:
// $var, ${var}, $obj.Property (a reference without value is written as it stands); #if(...) #elseif(...)
// #else #end over conditions of references, numbers, 'strings', true/false, (), !, &&, ||, ==;
// #foreach($x in $list) ... #end; ## comments to the end of the line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using NVelocity.Runtime;

namespace NVelocity
{
    public class Template
    {
        /// <summary>
        /// Only #if, #elseif, #else, #end and #foreach are directives here; any other, such as #set
        /// or #parse, is not run and is written out as text, where NVelocity would execute it.
        /// </summary>
        private static readonly Regex Directive = new Regex(@"\G#(?:(if|elseif)\s*\(|(else|end)(?!\w)|foreach\s*\(\s*\$\{?([A-Za-z_]\w*)\}?\s+in\s)");
        /// <summary>
        /// References have no quiet form and no method calls: "$!name" comes out as text, and
        /// "$obj.Method()" looks Method up as a property, so it writes "$obj.Method" followed by
        /// "()", where Velocity would write nothing or the call's result.
        /// </summary>
        private static readonly Regex Reference = new Regex(@"\G\$(?:\{([A-Za-z_]\w*(?:\.[A-Za-z_]\w*)*)\}|([A-Za-z_]\w*(?:\.[A-Za-z_]\w*)*))");
        private static readonly Regex Literal = new Regex(@"\G(?:(-?\d+)|'([^']*)'|""([^""]*)""|(true|false)(?!\w))");

        private readonly string _text;
        private int _pos;
        private readonly List<Action<Hashtable, TextWriter>> _nodes;

        internal Template(string text)
        {
            _text = text;
            string end;
            _nodes = ParseBlock(out end);
            if (end != null)
                throw Error("#" + end + " without #if or #foreach");
        }

        public void Merge(VelocityContext context, TextWriter writer)
        {
            Render(_nodes, context.Values, writer);
        }

        private static void Render(List<Action<Hashtable, TextWriter>> nodes, Hashtable values, TextWriter writer)
        {
            foreach (Action<Hashtable, TextWriter> node in nodes)
                node(values, writer);
        }

        #region parsing

        private List<Action<Hashtable, TextWriter>> ParseBlock(out string end)
        {
            List<Action<Hashtable, TextWriter>> nodes = new List<Action<Hashtable, TextWriter>>();
            StringBuilder text = new StringBuilder();
            end = null;
            while (_pos < _text.Length)
            {
                if (string.CompareOrdinal(_text, _pos, "##", 0, 2) == 0)
                {
                    int endOfLine = _text.IndexOf('\n', _pos);
                    _pos = endOfLine < 0 ? _text.Length : endOfLine;
                    continue;
                }
                Match directive = Directive.Match(_text, _pos);
                Match reference = Reference.Match(_text, _pos);
                if (!directive.Success && !reference.Success)
                {
                    text.Append(_text[_pos++]);
                    continue;
                }
                if (text.Length > 0)
                {
                    string s = text.ToString();
                    nodes.Add((values, writer) => writer.Write(s));
                    text.Length = 0;
                }
                if (reference.Success)
                {
                    _pos += reference.Length;
                    nodes.Add(ReferenceNode(reference));
                    continue;
                }
                _pos += directive.Length;
                if (directive.Groups[2].Success || directive.Groups[1].Value == "elseif")
                {
                    end = directive.Groups[2].Success ? directive.Groups[2].Value : "elseif";
                    return nodes;
                }
                nodes.Add(directive.Groups[1].Success ? ParseIf() : ParseForeach(directive.Groups[3].Value));
            }
            if (text.Length > 0)
            {
                string s = text.ToString();
                nodes.Add((values, writer) => writer.Write(s));
            }
            return nodes;
        }

        private Action<Hashtable, TextWriter> ReferenceNode(Match reference)
        {
            string source = reference.Value;
            Func<Hashtable, object> value = ReferenceValue(reference);
            return (values, writer) => writer.Write(value(values) ?? source);
        }

        private Action<Hashtable, TextWriter> ParseIf()
        {
            List<Func<Hashtable, object>> conditions = new List<Func<Hashtable, object>>();
            List<List<Action<Hashtable, TextWriter>>> bodies = new List<List<Action<Hashtable, TextWriter>>>();
            string end;
            do
            {
                conditions.Add(ParseOr());
                Expect(")");
                bodies.Add(ParseBlock(out end));
            } while (end == "elseif");
            if (end == "else")
                bodies.Add(ParseBlock(out end));
            if (end != "end")
                throw Error("#end expected");

            return (values, writer) =>
            {
                for (int i = 0; i < bodies.Count; i++)
                {
                    if (i == conditions.Count || IsTrue(conditions[i](values)))
                    {
                        Render(bodies[i], values, writer);
                        return;
                    }
                }
            };
        }

        private Action<Hashtable, TextWriter> ParseForeach(string name)
        {
            Func<Hashtable, object> list = ParsePrimary();
            Expect(")");
            string end;
            List<Action<Hashtable, TextWriter>> body = ParseBlock(out end);
            if (end != "end")
                throw Error("#end expected");

            // No loop counter such as $velocityCount is put into the values while the body
            // renders, unlike NVelocity's #foreach.
            return (values, writer) =>
            {
                IEnumerable items = list(values) as IEnumerable;
                if (items == null)
                    return;
                bool had = values.ContainsKey(name);
                object previous = values[name];
                try
                {
                    foreach (object item in items)
                    {
                        values[name] = item;
                        Render(body, values, writer);
                    }
                }
                finally
                {
                    if (had)
                        values[name] = previous;
                    else
                        values.Remove(name);
                }
            };
        }

        private Func<Hashtable, object> ParseOr()
        {
            Func<Hashtable, object> left = ParseAnd();
            while (Accept("||"))
            {
                Func<Hashtable, object> l = left, r = ParseAnd();
                left = values => IsTrue(l(values)) || IsTrue(r(values));
            }
            return left;
        }

        private Func<Hashtable, object> ParseAnd()
        {
            Func<Hashtable, object> left = ParseUnary();
            while (Accept("&&"))
            {
                Func<Hashtable, object> l = left, r = ParseUnary();
                left = values => IsTrue(l(values)) && IsTrue(r(values));
            }
            return left;
        }

        private Func<Hashtable, object> ParseUnary()
        {
            if (Accept("!"))
            {
                Func<Hashtable, object> operand = ParseUnary();
                return values => !IsTrue(operand(values));
            }
            Func<Hashtable, object> left = ParsePrimary();
            // Only == compares here; != and the ordering operators are not parsed, so "$a != 1"
            // fails with "')' expected", where Velocity evaluates it.
            if (!Accept("=="))
                return left;
            Func<Hashtable, object> right = ParsePrimary();
            return values => AreEqual(left(values), right(values));
        }

        private Func<Hashtable, object> ParsePrimary()
        {
            if (Accept("("))
            {
                Func<Hashtable, object> inner = ParseOr();
                Expect(")");
                return inner;
            }
            Match reference = Reference.Match(_text, _pos);
            if (reference.Success)
            {
                _pos += reference.Length;
                return ReferenceValue(reference);
            }
            Match literal = Literal.Match(_text, _pos);
            if (!literal.Success)
                throw Error("value expected");
            _pos += literal.Length;
            object constant;
            // A double-quoted string is kept as written, with no references inside it resolved,
            // where Velocity interpolates them by default.
            if (literal.Groups[1].Success)
                constant = int.Parse(literal.Groups[1].Value);
            else if (literal.Groups[4].Success)
                constant = literal.Groups[4].Value == "true";
            else
                constant = literal.Groups[2].Success ? literal.Groups[2].Value : literal.Groups[3].Value;
            return values => constant;
        }

        private static Func<Hashtable, object> ReferenceValue(Match reference)
        {
            string[] path = (reference.Groups[1].Success ? reference.Groups[1] : reference.Groups[2]).Value.Split('.');
            return values =>
            {
                object value = values[path[0]];
                for (int i = 1; i < path.Length && value != null; i++)
                {
                    PropertyInfo property = value.GetType().GetProperty(path[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    value = property == null ? null : property.GetValue(value, null);
                }
                return value;
            };
        }

        private bool Accept(string token)
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                _pos++;
            if (string.CompareOrdinal(_text, _pos, token, 0, token.Length) != 0)
                return false;
            _pos += token.Length;
            return true;
        }

        private void Expect(string token)
        {
            if (!Accept(token))
                throw Error("'" + token + "' expected");
        }

        private RuntimeException Error(string message)
        {
            return new RuntimeException("Template error at character " + _pos + ": " + message);
        }

        #endregion

        private static bool IsTrue(object value)
        {
            return value is bool ? (bool)value : value != null;
        }

        private static bool AreEqual(object left, object right)
        {
            if (left == null || right == null)
                return left == right;
            if (IsNumber(left) && IsNumber(right))
                return Convert.ToDecimal(left) == Convert.ToDecimal(right);
            return left.ToString() == right.ToString();
        }

        private static bool IsNumber(object value)
        {
            TypeCode code = Type.GetTypeCode(value.GetType());
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }
    }
}
