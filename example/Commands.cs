// Typed input, one command a line: what a player's finger (and the editor's inspector) does to the running game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    public const string Help = "commands: show [path] | click <path> | tap <x> <y> | type <path> <text> | toggle <path> | drag <path> <dx> <dy> | key escape | wait <seconds> | call <path or asset> <Component.Method> | quit";

    public static string Execute(string line)
    {
        line = line.Trim();
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        try
        {
            switch (cmd.ToLowerInvariant())
            {
                case "": return "";
                case "show": return Show(arg);
                case "click": return Click(arg);
                case "tap": return Tap(arg);
                case "type": return TypeText(arg);
                case "toggle": return ToggleCmd(arg);
                case "drag": return Drag(arg);
                case "key":
                    if (!arg.Equals("escape", StringComparison.OrdinalIgnoreCase)) return "unknown key: " + arg;
                    EngineHost.PressKey(KeyCode.Escape);
                    return "escape pressed";
                case "call": return Call(arg);
                default: return "unknown command. " + Help;
            }
        }
        catch (Exception e)
        {
            return "error: " + (e is TargetInvocationException t ? t.InnerException : e);
        }
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // ---- paths: GameObject names joined by '/', from a root; "name#k" picks the k-th of same-named siblings.

    static List<Transform> Children(Transform t)
    {
        var list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++) list.Add(t.GetChild(i));
        return list;
    }

    static IEnumerable<Transform> RootTransforms() => EngineHost.Roots().Where(g => g).Select(g => g.transform);

    public static GameObject Find(string path)
    {
        IEnumerable<Transform> level = RootTransforms();
        Transform found = null;
        foreach (var seg in path.Trim('/').Split('/'))
        {
            var same = level.Where(t => t.name == seg).ToList();
            if (same.Count == 0)
            {
                int h = seg.LastIndexOf('#');
                if (h > 0 && int.TryParse(seg.Substring(h + 1), out int k))
                    same = level.Where(t => t.name == seg.Substring(0, h)).Skip(k).Take(1).ToList();
            }
            if (same.Count == 0) return null;
            found = same.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? same[0];
            level = Children(found);
        }
        return found ? found.gameObject : null;
    }

    static string Segment(Transform t, IList<Transform> siblings)
    {
        var same = siblings.Where(s => s.name == t.name).ToList();
        return same.Count > 1 ? t.name + "#" + same.IndexOf(t) : t.name;
    }

    // ---- show

    static string Show(string path)
    {
        var sb = new StringBuilder();
        if (path == "")
        {
            var roots = RootTransforms().ToList();
            foreach (var r in roots) Walk(r, Segment(r, roots), sb);
        }
        else
        {
            var go = Find(path);
            if (!go) return "not found: " + path;
            if (!go.activeInHierarchy) return "not active: " + path;
            Walk(go.transform, path.Trim('/'), sb);
        }
        return sb.Length == 0 ? "(nothing shown)" : sb.ToString().TrimEnd();
    }

    static void Walk(Transform t, string path, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        string what = Describe(t.gameObject);
        if (what != "") sb.Append(path).Append(what).Append('\n');
        if (t.GetComponent<Steps>() || t.GetComponent<Piece>()) return;
        var kids = Children(t);
        foreach (var c in kids)
            if (!IsLabel(c)) Walk(c, path + "/" + Segment(c, kids), sb);
    }

    static string Describe(GameObject go)
    {
        var sb = new StringBuilder();
        var tmp = go.GetComponent<TMP_Text>();
        if (tmp && tmp.enabled && !string.IsNullOrEmpty(tmp.text)) sb.Append(" \"").Append(tmp.text).Append('"');
        var text = go.GetComponent<Text>();
        if (text && text.enabled && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text).Append('"');
        var input = go.GetComponent<TMP_InputField>();
        if (input) sb.Append(" [input \"").Append(input.text).Append("\"]");
        var img = go.GetComponent<Image>();
        if (img && img.enabled && img.sprite) sb.Append(" [").Append(img.sprite.name).Append(img.fillAmount < 1 ? $" fill {img.fillAmount:0.00}" : "").Append(']');
        var sr = go.GetComponent<SpriteRenderer>();
        if (sr && sr.enabled && sr.sprite) sb.Append(" [").Append(sr.sprite.name).Append(']');
        var toggle = go.GetComponent<Toggle>();
        if (toggle) sb.Append(toggle.isOn ? " [x]" : " [ ]");
        if (go.GetComponent<Button>())
        {
            sb.Append(" <button>");
            foreach (var c in Children(go.transform)) if (IsLabel(c) && c.gameObject.activeSelf) sb.Append(Describe(c.gameObject));
        }
        if (go.GetComponent<Steps>() || go.GetComponent<Piece>())
        {
            // A square or a piece is one line: its parts' sprites (glow: selectable, color: occupied) and where it is.
            foreach (var c in Children(go.transform))
            {
                var part = c.gameObject.activeSelf ? c.GetComponent<SpriteRenderer>() : null;
                if (part && part.enabled && part.sprite) sb.Append(" [").Append(part.sprite.name).Append(']');
            }
            sb.Append(" @(").Append(F(go.transform.position.x)).Append(", ").Append(F(go.transform.position.y)).Append(')');
        }
        var scale = go.transform.localScale;
        if (scale != Vector3.one) sb.Append(" scale ").Append(scale.x == scale.y && scale.y == scale.z ? F(scale.x) : $"({F(scale.x)}, {F(scale.y)}, {F(scale.z)})");
        int face = DiceFace(go.transform);
        if (face > 0) sb.Append(" face ").Append(face);
        return sb.ToString();
    }

    // A button's own "Text" child is shown on the button's line.
    static bool IsLabel(Transform t) => t.name == "Text" && t.childCount == 0 && t.parent && t.parent.GetComponent<Button>();

    static string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);

    // A die in one of Dice's places shows the face whose rotation it has.
    static int DiceFace(Transform t)
    {
        var dice = Dice._instance ? Dice._instance : UnityEngine.Object.FindAnyObjectByType<Dice>();
        if (!dice || t.parent == null || !dice.dicePlaceHolder.Contains(t.parent)) return 0;
        var faces = (Vector3[])typeof(Dice).GetField("diceResults", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dice);
        var r = t.rotation;
        for (int i = 0; i < faces.Length; i++)
        {
            var q = Quaternion.Euler(faces[i]);
            if (Math.Abs(q.x * r.x + q.y * r.y + q.z * r.z + q.w * r.w) > 0.999f) return i + 1;
        }
        return 0;
    }

    // ---- input

    static string Click(string path)
    {
        var go = Find(path);
        if (!go) return "not found: " + path;
        if (!go.activeInHierarchy) return "not active: " + path;
        var s = go.GetComponent<Selectable>();
        if (s && (!s.enabled || !s.interactable)) return "not interactable: " + path;
        return Press(go) ? "clicked " + path : "nothing to click at " + path;
    }

    // What a touch does: every pointer click handler on the object (a Button invokes its onClick).
    static bool Press(GameObject go)
    {
        var handlers = go.GetComponents<IPointerClickHandler>();
        foreach (var h in handlers) h.OnPointerClick(new PointerEventData(null) { position = EngineHost.MousePosition });
        return handlers.Length > 0;
    }

    static string Tap(string arg)
    {
        var p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length != 2) return "usage: tap <x> <y>";
        var cam = Camera.main;
        if (!cam) return "no main camera";
        var area = RootTransforms().SelectMany(All).FirstOrDefault(t => t.name == GameScene.TouchAreaName && t.gameObject.activeInHierarchy);
        if (!area) return "no touch area on screen";
        EngineHost.MousePosition = cam.WorldToScreenPoint(new Vector3(Num(p[0]), Num(p[1]), 0));
        Press(area.gameObject);
        return "tapped " + arg;
    }

    static IEnumerable<Transform> All(Transform t) => new[] { t }.Concat(Children(t).SelectMany(All));

    static string TypeText(string arg)
    {
        // The path is the shortest prefix naming an object; the rest is the text.
        for (int i = arg.IndexOf(' '); i > 0; i = arg.IndexOf(' ', i + 1))
        {
            var go = Find(arg.Substring(0, i));
            if (!go) continue;
            if (!go.activeInHierarchy) return "not active: " + arg.Substring(0, i);
            var input = go.GetComponent<TMP_InputField>();
            if (!input) return "no input field at " + arg.Substring(0, i);
            input.text = arg.Substring(i + 1);
            return "typed into " + arg.Substring(0, i);
        }
        return "usage: type <path> <text>";
    }

    static string ToggleCmd(string path)
    {
        var go = Find(path);
        if (!go) return "not found: " + path;
        if (!go.activeInHierarchy) return "not active: " + path;
        var t = go.GetComponent<Toggle>();
        if (!t) return "no toggle at " + path;
        t.isOn = !t.isOn;
        return path + (t.isOn ? " on" : " off");
    }

    // A finger dragging a scroll view's content by (dx, dy).
    static string Drag(string arg)
    {
        var p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length < 3) return "usage: drag <path> <dx> <dy>";
        string path = string.Join(' ', p[..^2]);
        var go = Find(path);
        if (!go) return "not found: " + path;
        if (!go.activeInHierarchy) return "not active: " + path;
        var scroll = go.GetComponent<ScrollRect>();
        if (!scroll) return "no scroll view at " + path;
        scroll.content.anchoredPosition += new Vector2(Num(p[^2]), Num(p[^1]));
        scroll.onValueChanged.Invoke(scroll.content.anchoredPosition);
        return "dragged " + path;
    }

    // ---- call: the inspector's context menu on a scene object or an asset

    static string Call(string arg)
    {
        int sp = arg.LastIndexOf(' ');
        if (sp < 0 || arg.IndexOf('.', sp) < 0) return "usage: call <path or asset> <Component.Method>";
        string target = arg.Substring(0, sp).Trim(), member = arg.Substring(sp + 1);
        string type = member.Substring(0, member.LastIndexOf('.')), method = member.Substring(member.LastIndexOf('.') + 1);
        object obj = null;
        var go = Find(target);
        if (go) obj = go.GetComponents<Component>().FirstOrDefault(c => c && c.GetType().Name == type);
        else obj = GameAssets.All().FirstOrDefault(a => a.name == target && a.GetType().Name == type);
        if (obj == null) return "not found: " + target + " " + type;
        var m = obj.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (m == null) return "no method " + member;
        var r = m.Invoke(obj, null);
        return "called " + member + (r != null ? " -> " + r : "");
    }
}
