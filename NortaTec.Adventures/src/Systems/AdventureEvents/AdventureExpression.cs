/*
 * Evaluates brace-delimited expressions against an adventure context, on their own or as
 * placeholders inside text. Parsing splits an expression on dots into a linked chain: a segment
 * starting with a brace becomes a function node, any other segment a name lookup. Evaluation seeds
 * the chain with the context or a given value, each node passes its output as the next node's
 * input, and the last output is the result. Nodes keep inputs and outputs in fields, so each
 * evaluation overwrites the previous one's.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureEvents
{
    public class AdventureExpression
    {
        /// <summary>
        /// Example: in "Hi {Player:Name}" the match "{Player:Name}" is evaluated and every
        /// occurrence replaced by the result's ToString, or by an empty string when the result is
        /// null.
        /// </summary>
        public static string EvaluateStringReplace(string text, IAdventureContext context)
        {
            var outputString = text;
            var matches = BraketRegEx.Matches(outputString);
            if (matches.Count > 0)
                foreach (Match m in matches)
                {
                    var expression = new AdventureExpression(m.Value);
                    var value = expression.Evaluate(context) ?? string.Empty;
                    outputString = outputString.Replace(m.Value, value.ToString());
                }
            return outputString;
        }

        /// <summary>
        /// Matches one outermost balanced brace span, counting nested braces with the open
        /// balancing group; IgnorePatternWhitespace makes the spaces in the pattern insignificant.
        /// Example: "{a{b}c}" is a single match.
        /// </summary>
        public static Regex BraketRegEx = new Regex(@"\{(?:[^{}]|(?<open> \{ )|(?<-open> \} ))+(?(open)(?!))\}", RegexOptions.IgnorePatternWhitespace);

        public AdventureExpression(string expression)
        {
            m_parsedNode = ParseInput(expression);
        }

        public object Evaluate(IAdventureContext context)
        {
            var node = new ValueNode()
            {
                Value = context,
                Next = m_parsedNode
            };
            return node.Execute(context);
        }

        /// <summary>
        /// Same as Evaluate, but the chain starts from the given value, for example an
        /// AdventureObject whose items a NameNode can search.
        /// </summary>
        public object EvaluateAgainstValue(object value, IAdventureContext context)
        {
            var node = new ValueNode()
            {
                Value = value,
                Next = m_parsedNode
            };
            return node.Execute(context);
        }

        private static Node ParseInput(string expression)
        {
            Node root = null;
            var texts = expression.Split('.');
            if (texts.Any())
            {
                root = BuildNodeFrom(texts[0]);
                var current = root;
                for (int i = 1; i < texts.Length; i++)
                {
                    current.Next = BuildNodeFrom(texts[i]);
                    current = current.Next;
                }
            }

            return root;
        }

        private static Node BuildNodeFrom(string inputText)
        {
            if (!string.IsNullOrEmpty(inputText) && inputText[0] == '{')
            {
                return BuildNodeForFunction(inputText);
            }
            
            return new NameNode()
            {
                Value = inputText
            };
        }

        private static Node BuildNodeForFunction(string inputText)
        {
            // Trim removes every leading and trailing brace, not just one pair. The first nested
            // brace span, if any, is parsed recursively into ValueNode, whose result then replaces
            // the node's own text as its argument.
            var trimmed = inputText.Trim('{', '}');
            var node = GetNodeForFunction(trimmed);
            var matches = BraketRegEx.Matches(trimmed);
            if (matches.Count > 0)
            {
                node.ValueNode = BuildNodeForFunction(matches[0].Value);
            }

            return node;
        }

        private static Node GetNodeForFunction(string trimmed)
        {
            // The function name ends at the first '(' or ':'. Example: "Player:Name" gives
            // "Player", which matches neither case, so a TargetNode is built with the full text as
            // Value.
            var funcEnd = trimmed.IndexOfAny(new[] { '(', ':' });
            var funcName = funcEnd < 0 ? trimmed : trimmed.Substring(0, funcEnd);
            switch (funcName)
            {
                case "ByIndex": return new ByIndexNode() { Value = trimmed };
                case "ByName": return new ByNameNode() { Value = trimmed };
                default: return new TargetNode() { Value = trimmed };
            }
        }

        private readonly Node m_parsedNode;

        public abstract class Node
        {
            public object Value;
            public Node ValueNode;

            public object Input;
            public object Output;

            public Node Next;
            public Node Previous;

            /// <summary>
            /// Runs the chain recursively: this node's output becomes the next node's Input, and
            /// the last node's output is returned.
            /// </summary>
            public virtual object Execute(IAdventureContext adventure)
            {
                Output = CalculateOutput(adventure);
                if (Next != null)
                {
                    Next.Input = Output;
                    return Next.Execute(adventure);
                }

                return Output;
            }

            protected abstract object CalculateOutput(IAdventureContext adventure);

            /// <summary>
            /// A nested ValueNode, when present, is executed and its result used instead of Value.
            /// </summary>
            protected string ValueAsString(IAdventureContext adventure)
            {
                return ValueNode == null 
                    ? Value?.ToString()
                    : ValueNode.Execute(adventure)?.ToString();
            }
        }
        
        public class ValueNode : Node
        {
            protected override object CalculateOutput(IAdventureContext adventure)
            {
                return ValueNode == null ? Value : ValueNode.Execute(adventure);
            }
        }
        
        public class NameNode : Node
        {
            protected override object CalculateOutput(IAdventureContext adventure)
            {
                // A null name passes the input through; an AdventureObject input yields its first
                // item whose name matches case-insensitively, a context input resolves the name
                // via DetermineTarget, and any other input gives null.
                var name = ValueAsString(adventure);
                if (name == null) return Input;

                var inputObject = Input as AdventureObject;
                if (inputObject != null)
                    return inputObject.Items.FirstOrDefault(t => t.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));

                var context = Input as IAdventureContext;
                return context != null ? context.DetermineTarget(name) : null;

            }
        }
        
        public class TargetNode : Node
        {
            public string TargetName;
            public string TargetId;
            public AdventureObject Target;

            protected override object CalculateOutput(IAdventureContext adventure)
            {
                var inputArgs = ValueAsString(adventure);
                if (inputArgs == null)
                    return null;

                // Argument text is split on ':' into target and property. Example: "Player:Name"
                // resolves "Player" through DetermineTarget and returns that target's Name; with
                // no ':' the target itself is returned.
                var parts = inputArgs.Split(':');
                ParseTarget(parts[0], adventure);
                if (parts.Length > 1)
                    return GetValueFromTarget(parts[1]);

                return Target;
            }

            private void ParseTarget(string s, IAdventureContext adventure)
            {
                // An empty target part, as in ":Name", reuses the input when it is an
                // AdventureObject.
                if (string.IsNullOrEmpty(s))
                {
                    Target = Input as AdventureObject;
                    return;
                }

                var targetEnd = s.IndexOfAny(new[] { '(' });
                if (targetEnd < 0)
                {
                    TargetName = s;
                    Target = adventure.DetermineTarget(TargetName);
                }
                else
                {
                    TargetName = s.Substring(0, targetEnd);
                    // Takes the text between '(' and the last character, assuming a closing ')',
                    // then strips quotes. Example: Npc("ab") has targetEnd 3, so Substring(4, 4)
                    // is the quoted ab, trimmed to ab.
                    TargetId = s.Substring(targetEnd + 1, s.Length - 2 - targetEnd).Trim('\"');
                    Target = adventure.DetermineTarget(TargetName, TargetId);
                }
            }

            private object GetValueFromTarget(string s)
            {
                // A(name) returns an attribute value (0 without a target), T(name) a tag, Name and
                // PluralName the names (empty without a target); anything else returns null.
                var funcEnd = s.IndexOfAny(new[] {'('});
                if (funcEnd >= 0)
                {
                    var funcName = s.Substring(0, funcEnd);
                    var param = s.Substring(funcEnd + 1, s.Length - 2 - funcEnd).Trim('\"');
                    switch (funcName)
                    {
                        case "A": return Target == null ? 0 : Target.GetAttributeValueOrZero(param);
                        case "T": return Target == null ? string.Empty : Target.GetTagOrNull(param);
                    }
                }
                else
                {
                    switch (s)
                    {
                        case "Name": return Target == null ? string.Empty : Target.Name;
                        case "PluralName": return Target == null ? string.Empty : Target.PluralName;
                    }
                }

                return null;
            }
        }
        
        public class ByIndexNode : Node
        {
            public bool LoopIndex;
            public int Index;

            protected override object CalculateOutput(IAdventureContext adventure)
            {
                var text = ValueAsString(adventure)?.Trim('\"');
                if (text == null)
                    return null;

                var funcEnd = text.IndexOfAny(new[] { '(' });
                // The argument is read from inside parentheses if present, else the whole text; a
                // non-numeric value makes int.Parse throw, and Math.Abs drops the sign.
                var param = funcEnd >= 0 ? text.Substring(funcEnd + 1, text.Length - 2 - funcEnd).Trim('\"') : text;
                var index = Math.Abs(int.Parse(param));
                var inputObject = Input as AdventureObject;
                if (inputObject != null)
                {
                    // Positive indexes wrap around the item count. Example: 5 items and index 7
                    // give 2; an empty item list returns null.
                    if (index > 0 && inputObject.Items.Count > 0) index = index % inputObject.Items.Count;

                    if(index < inputObject.Items.Count)
                        return inputObject.Items[index];
                }

                return null;

            }
        }
        
        public class ByNameNode : Node
        {
            protected override object CalculateOutput(IAdventureContext adventure)
            {
                var text = ValueAsString(adventure)?.Trim('\"');
                if (text == null)
                    return null;

                var funcEnd = text.IndexOfAny(new[] { '(' });
                // Same argument parsing as ByIndexNode; returns the input's first item whose name
                // matches case-insensitively, or null when the input is not an AdventureObject or
                // nothing matches.
                var name = funcEnd >= 0 ? text.Substring(funcEnd + 1, text.Length - 2 - funcEnd).Trim('\"') : text;
                var inputObject = Input as AdventureObject;
                return inputObject?.Items.FirstOrDefault(t => t.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            }
        }
    }
}
