// Stands in for the Unity engine host/player and the bound UI (part 2: the UI). Like SimpleBind it polls
// the view models: whenever their text changes it prints the open dialog, a view opened by name, the
// overlay, the current sub-view and the top-level view model (plain properties, lists with indices,
// commands), and it runs typed lines against them by path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.ViewModels;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Services;
using SFB;
using SimpleBind.DataBinding;
using SimpleBind.EventBinding;
using UnityEngine;

namespace NortaTec.Host
{
    public class BoundUi
    {
        private static readonly string[] s_subViews = { "DetailsView", "CurrentViewModel", "CurrentRoomViewModel", "ContentOverlay" };
        private static readonly string[] s_labels = { "Name", "Title", "Label", "Text", "DisplayName", "Data", "FullButtonText", "FileName", "Key" };

        private readonly TextWriter m_screen;
        private readonly BindingContext m_application;
        private readonly Transform m_dialogParent;
        private readonly GameObject m_splash;
        private object m_scene;
        private IAdventureContext m_lastAdventure;
        private string m_shown;

        public BoundUi(TextWriter screen, BindingContext application, Transform dialogParent, GameObject splash)
        {
            m_screen = screen;
            m_application = application;
            m_dialogParent = dialogParent;
            m_splash = splash;
            // The adventure and character a scene-only view (e.g. the bards' retelling) is opened for.
            AdventureSignals.AdventureStarted.AddListener(c => m_lastAdventure = c);
            AdventureSignals.AdventureResumed.AddListener(c => m_lastAdventure = c);
            AdventureSignals.AdventureComplete.AddListener(c => m_lastAdventure = c);
        }

        public void Help()
        {
            m_screen.WriteLine("Type: <path> to run a command or method or show a value (AdventureCatalogs[0].Select, Header.BackCommand),");
            m_screen.WriteLine("  <path>(<arguments>) to call a method with arguments (PlaySound(Goblins), AssignAttributes[1].TransferAssignedAttribute(12)),");
            m_screen.WriteLine("  <path> = <value> to set a property (Character.Name = Ayla), show [path], open <ViewModel>, close,");
            m_screen.WriteLine("  pick <file> (the file an open-file panel answers), help, quit. Paths start at the open dialog, then");
            m_screen.WriteLine("  the opened scene view, overlay, view and top; a prefix dialog. scene. overlay. view. top. picks one.");
        }

        /// <summary>
        /// Returns false on quit.
        /// </summary>
        public bool Handle(string line)
        {
            line = line.Trim();
            var word = line.Split(' ')[0];
            var rest = line.Substring(word.Length).Trim();
            try
            {
                if (word == "quit")
                    return false;
                if (word == "help")
                    Help();
                else if (word == "show")
                    if (rest.Length == 0) Refresh(true); else Run(rest);
                else if (word == "open")
                    Open(rest);
                else if (word == "close")
                    m_scene = null;
                else if (word == "pick")
                    StandaloneFileBrowserHost.SelectedFilePath = rest;
                else if (line.IndexOf('=') > 0)
                    Set(line.Substring(0, line.IndexOf('=')).Trim(), line.Substring(line.IndexOf('=') + 1).Trim());
                else if (line.Length > 0)
                    Run(line);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
            }
            return true;
        }

        /// <summary>
        /// Prints the views when their text has changed since the last print, or always when forced.
        /// </summary>
        public void Refresh(bool force)
        {
            var text = new StringBuilder();
            if (m_splash.activeInHierarchy)
            {
                text.AppendLine("(splash screen)");
            }
            // The dialog comes last, nearest the prompt, as it sits in front.
            foreach (var root in Roots().AsEnumerable().Reverse())
            {
                text.AppendLine("== " + root.Key + ": " + root.Value.GetType().Name + " ==");
                Describe(text, root.Value, "  ", 0);
            }
            if (force || text.ToString() != m_shown)
            {
                m_shown = text.ToString();
                m_screen.WriteLine(new string('-', 60));
                m_screen.Write(m_shown);
            }
        }

        public List<KeyValuePair<string, object>> Roots()
        {
            var top = (m_application.Value as ApplicationViewModel)?.TopLevelView;
            var view = s_subViews.Select(n => Get(top, n)).FirstOrDefault(v => v != null);
            var dialog = m_dialogParent.Cast<Transform>().Reverse().Select(t => t.GetComponent<BindingContext>())
                .FirstOrDefault(c => c != null && c.Value is IDialogViewModel);
            var roots = new[]
            {
                new KeyValuePair<string, object>("dialog", dialog != null ? dialog.Value : null),
                new KeyValuePair<string, object>("scene", m_scene),
                new KeyValuePair<string, object>("overlay", Get(view, "ContentOverlay")),
                new KeyValuePair<string, object>("view", view),
                new KeyValuePair<string, object>("top", top)
            };
            return roots.Where(r => r.Value != null).ToList();
        }

        private static void Describe(StringBuilder text, object target, string indent, int depth)
        {
            foreach (var property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0 && property.Name != "Parent")
                {
                    var value = Get(target, property.Name);
                    var viewModel = value != null && value.GetType().Assembly == typeof(ApplicationViewModel).Assembly;
                    Line(text, property.Name, value, indent, depth, viewModel && !s_subViews.Contains(property.Name));
                }
            }
            // Commands bound from public fields (e.g. the score screen's CloseScoreScreen).
            foreach (var field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.FieldType == typeof(Command)))
            {
                Line(text, field.Name, field.GetValue(target), indent, depth, false);
            }
            foreach (var method in Methods(target))
            {
                text.AppendLine(indent + "> " + Signature(method));
            }
        }

        /// <summary>
        /// One value: a command, a plain value, a list (its items with indices) or an object (a view
        /// model's members one level down; other objects by name: "show path" prints them).
        /// </summary>
        private static void Line(StringBuilder text, string name, object value, string indent, int depth, bool expand)
        {
            if (value is Command command)
            {
                text.AppendLine(indent + "> " + name + " \"" + command.Name + "\"" + (command.CanExecute() ? string.Empty : " (disabled)"));
                return;
            }
            var items = value is IEnumerable list && !(value is string) ? list.Cast<object>().ToList() : null;
            text.AppendLine(indent + name + ": " + (items == null ? Short(value).Replace("\n", "\n" + indent + "  ")
                : items.Count + " item(s)" + (items.Count > 0 ? ItemActions(items[0]) : string.Empty)));
            for (var i = 0; items != null && depth == 0 && i < items.Count; i++)
            {
                text.AppendLine(indent + "  [" + i + "] " + Short(items[i]));
            }
            if (items == null && depth == 0 && expand && value != null && !IsPlain(value))
            {
                Describe(text, value, indent + "  ", depth + 1);
            }
        }

        private static string ItemActions(object item)
        {
            if (item is Command)
            {
                return " (each a command)";
            }
            var actions = item.GetType().GetProperties().Where(p => p.PropertyType == typeof(Command)).Select(p => p.Name).Concat(Methods(item).Select(m => m.GetParameters().Length == 0 ? m.Name : Signature(m))).ToList();
            return actions.Count == 0 ? string.Empty : " (each: " + string.Join(", ", actions) + ")";
        }

        /// <summary>
        /// The view model's methods that a typed line can call: those whose arguments are plain values.
        /// </summary>
        private static IEnumerable<MethodInfo> Methods(object target)
        {
            return target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => !m.IsSpecialName && Callable(m) && !m.ContainsGenericParameters
                    && m.DeclaringType.Assembly == typeof(ApplicationViewModel).Assembly
                    && m.Name != "NavigatedTo" && m.Name != "NavigatedAway" && m.Name != "Dispose")
                .GroupBy(Signature).Select(g => g.First());
        }

        private static bool Callable(MethodInfo method)
        {
            return method.GetParameters().All(p => p.ParameterType == typeof(string) || p.ParameterType.IsEnum || p.ParameterType.IsPrimitive || p.ParameterType == typeof(decimal));
        }

        private static string Signature(MethodInfo method)
        {
            return method.Name + "(" + string.Join(", ", method.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)) + ")";
        }

        private static object Parse(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static bool IsPlain(object value)
        {
            return value is string || value is Enum || value is decimal || value is DateTime || value is TimeSpan || value is Guid || value.GetType().IsPrimitive;
        }

        private static string Short(object item)
        {
            if (item == null || IsPlain(item))
            {
                return item == null ? "-" : item.ToString();
            }
            if (item is Command command)
            {
                return "\"" + command.Name + "\"";
            }
            var value = Get(item, "Value");
            var selected = (value != null && IsPlain(value) ? " = " + value : string.Empty) + (Get(item, "IsSelected") as bool? == true ? " (selected)" : string.Empty);
            foreach (var name in s_labels)
            {
                var label = Get(item, name);
                if (label != null && !"".Equals(label) && (label is string || !(label is IEnumerable)))
                {
                    return (name == "Data" ? Short(label) : label.ToString()) + selected;
                }
            }
            return (item.ToString() == item.GetType().ToString() ? item.GetType().Name : item.ToString()) + selected;
        }

        private static object Get(object target, string name)
        {
            if (target == null)
            {
                return null;
            }
            try
            {
                var property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property != null)
                {
                    return property.GetIndexParameters().Length == 0 ? property.GetValue(target) : null;
                }
                var field = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
                return field != null ? field.GetValue(target) : null;
            }
            catch (Exception ex)
            {
                return "<" + (ex.InnerException ?? ex).GetType().Name + ">";
            }
        }

        /// <summary>
        /// One path step: a property or field, with an optional list index, e.g. Rolls[2].
        /// </summary>
        private static object Step(object target, string part)
        {
            var bracket = part.IndexOf('[');
            var value = Get(target, bracket < 0 ? part : part.Substring(0, bracket));
            if (bracket >= 0 && value is IEnumerable list)
            {
                var index = int.Parse(part.Substring(bracket + 1).TrimEnd(']'), CultureInfo.InvariantCulture);
                value = list.Cast<object>().ElementAtOrDefault(index);
            }
            return value;
        }

        /// <summary>
        /// Finds the object that holds the path's last member, trying the roots in order (or the one
        /// the path names first).
        /// </summary>
        private bool Find(string path, out object owner, out string member)
        {
            var parts = path.Split('.').Select(p => p.Trim()).ToList();
            var roots = Roots();
            var named = roots.Where(r => r.Key == parts[0]).ToList();
            if (named.Count > 0 && parts.Count > 1)
            {
                roots = named;
                parts.RemoveAt(0);
            }
            member = parts[parts.Count - 1];
            var name = member.Split('[')[0];
            foreach (var root in roots)
            {
                owner = root.Value;
                for (var i = 0; i < parts.Count - 1 && owner != null; i++)
                {
                    owner = Step(owner, parts[i]);
                }
                if (owner != null && (owner.GetType().GetMember(name, BindingFlags.Public | BindingFlags.Instance).Length > 0))
                {
                    return true;
                }
            }
            owner = null;
            return false;
        }

        private void Run(string path)
        {
            // Arguments in brackets after a method's name: PlaySound(Goblins), TransferAssignedAttribute(12).
            var arguments = new string[0];
            var open = path.IndexOf('(');
            if (open > 0 && path.EndsWith(")"))
            {
                var inner = path.Substring(open + 1, path.Length - open - 2).Trim();
                arguments = inner.Length == 0 ? arguments : inner.Split(',').Select(a => a.Trim().Trim('"')).ToArray();
                path = path.Substring(0, open).Trim();
            }
            var root = Roots().FirstOrDefault(r => r.Key == path).Value;
            object owner = null;
            string member = null;
            if (root == null && !Find(path, out owner, out member))
            {
                m_screen.WriteLine("No such path: " + path);
                return;
            }
            var method = root == null && !member.Contains("[") ? owner.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == member && m.GetParameters().Length == arguments.Length && Callable(m)) : null;
            if (method != null)
            {
                var result = method.Invoke(owner, method.GetParameters().Select((p, i) => Parse(arguments[i], p.ParameterType)).ToArray());
                if (result != null)
                {
                    m_screen.WriteLine(Short(result));
                }
                return;
            }
            if (arguments.Length > 0)
            {
                m_screen.WriteLine("No method " + path + " with " + arguments.Length + " plain argument(s)");
                return;
            }
            var value = root ?? Step(owner, member);
            if (value is Command command && !command.CanExecute())
            {
                m_screen.WriteLine("\"" + command.Name + "\" cannot run now.");
            }
            else if (value is Command)
            {
                ((Command)value).Execute();
            }
            else
            {
                var text = new StringBuilder();
                Line(text, path, value, string.Empty, 0, true);
                m_screen.Write(text);
            }
        }

        private void Set(string path, string text)
        {
            object owner;
            string member;
            var property = Find(path, out owner, out member) ? owner.GetType().GetProperty(member) : null;
            if (property == null || property.GetSetMethod() == null)
            {
                m_screen.WriteLine("No property to set: " + path);
                return;
            }
            property.SetValue(owner, Parse(text, property.PropertyType));
        }

        /// <summary>
        /// Builds a view model no code creates, as its scene would: services come from the Provider,
        /// other arguments from the last adventure played or the views on screen.
        /// </summary>
        private void Open(string typeName)
        {
            var type = typeof(ApplicationViewModel).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName);
            if (type == null || type.GetConstructors().Length == 0)
            {
                m_screen.WriteLine("No view model " + typeName);
                return;
            }
            var constructor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
            var roots = Roots().Select(r => r.Value).ToList();
            var known = new object[] { m_lastAdventure?.Adventure, m_lastAdventure?.Character }
                .Concat(roots).Concat(roots.SelectMany(r => r.GetType().GetProperties().Select(p => Get(r, p.Name)))).Where(v => v != null).ToList();
            var parameters = constructor.GetParameters();
            var arguments = parameters.Select(p => typeof(Provider).GetMethod("Get").MakeGenericMethod(p.ParameterType).Invoke(null, null)
                ?? known.FirstOrDefault(p.ParameterType.IsInstanceOfType)).ToArray();
            var missing = parameters.Where((p, i) => arguments[i] == null).Select(p => p.ParameterType.Name).ToList();
            if (missing.Count > 0)
            {
                m_screen.WriteLine("Cannot open " + typeName + ": no " + string.Join(", ", missing) + " at hand (play an adventure first?)");
                return;
            }
            m_scene = constructor.Invoke(arguments);
        }
    }
}
