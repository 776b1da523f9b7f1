// Stand-in for UI Toolkit's VisualTreeAsset: a view read from a .uxml file, cloned into a fresh element tree on request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public class VisualTreeAsset : ScriptableObject
    {
        private XElement _xml;
        private readonly Dictionary<string, VisualTreeAsset> _templates = new Dictionary<string, VisualTreeAsset>();

        internal static VisualTreeAsset Load(string path)
        {
            var a = CreateInstance<VisualTreeAsset>();
            a.name = Path.GetFileNameWithoutExtension(path);
            a._xml = XDocument.Load(path).Root;
            foreach (var t in a._xml.Elements())
                if (t.Name.LocalName == "Template")
                    a._templates[(string)t.Attribute("name")] =
                        Load(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), (string)t.Attribute("src")));
            return a;
        }

        public TemplateContainer CloneTree()
        {
            var root = new TemplateContainer();
            foreach (var x in _xml.Elements()) Build(x, root);
            return root;
        }

        private void Build(XElement x, VisualElement parent)
        {
            string Attr(string n) => (string)x.Attribute(n);
            VisualElement e;
            switch (x.Name.LocalName)
            {
                // Style sheets and attribute overrides are skipped, so USS rules and overridden
                // template attributes never reach the tree; Unity applies both.
                case "Template": case "Style": case "AttributeOverrides": return;
                case "Instance": e = _templates[Attr("template")].CloneTree(); break;
                case "VisualElement": e = new VisualElement(); break;
                case "TemplateContainer": e = new TemplateContainer(); break;
                case "GroupBox": e = new GroupBox(); break;
                case "Label": e = new Label(); break;
                case "Button": e = new Button(); break;
                case "Slider":
                    var s = new Slider { label = Attr("label") };
                    if (Attr("low-value") is string lo) s.lowValue = Num(lo);
                    if (Attr("high-value") is string hi) s.highValue = Num(hi);
                    if (Attr("value") is string v) s.value = Num(v);
                    e = s;
                    break;
                case "DropdownField": e = new DropdownField { label = Attr("label"), value = Attr("value") }; break;
                // Any other element type throws here, where Unity builds any registered element
                // type.
                default: throw new NotSupportedException("uxml element " + x.Name.LocalName);
            }
            e.name = Attr("name");
            if (e is TextElement te && Attr("text") is string text) te.text = text;
            foreach (var c in (Attr("class") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)) e.AddToClassList(c);
            foreach (var decl in (Attr("style") ?? "").Split(';'))
            {
                var kv = decl.Split(':');
                if (kv.Length != 2) continue;
                var val = kv[1].Trim();
                // Only these five inline properties are read and the rest are dropped; Unity
                // applies every inline declaration.
                switch (kv[0].Trim())
                {
                    case "display": e.style.display = val == "none" ? DisplayStyle.None : DisplayStyle.Flex; break;
                    case "visibility": e.visible = val != "hidden"; break;
                    case "height": e.style.height = Len(val); break;
                    case "top": e.style.top = Len(val); break;
                    case "flex-direction": e.row = val == "row"; break;
                }
            }
            foreach (var c in x.Elements()) Build(c, e);
            parent.Add(e);
        }

        private static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        private static Length Len(string s) =>
            s.EndsWith("%") ? Length.Percent(Num(s.TrimEnd('%'))) : new Length(Num(s.Replace("px", "")));
    }
}
