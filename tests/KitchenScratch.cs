using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class KitchenScratch
{
    readonly ITestOutputHelper o;
    public KitchenScratch(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Cmds()
    {
        Session g = Play.Game().Run("wait 2", "tap PlayButton", "wait 14", "tap ArrowRight", "wait 1", "tap ArrowRight", "wait 1");
        if (Environment.GetEnvironmentVariable("K7CAM") != null) { var c = Camera.main.transform; c.localPosition = new Vector3(c.localPosition.x, float.Parse(Environment.GetEnvironmentVariable("K7CAM")), 0); c.localRotation = Quaternion.Euler(float.Parse(Environment.GetEnvironmentVariable("K7PITCH") ?? "40"), 0, 0); }
        int before = g.Lines.Count;
        foreach (string cmd in (Environment.GetEnvironmentVariable("K7CMDS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            try {
            if (cmd.StartsWith("?"))
            {
                string[] w = cmd.Substring(1).Split(' ');
                object v = SceneKit.Get(g.Find(w[0]).GetComponents<Component>().First(c => c.GetType().Name == w[1]), w[2]);
                if (v is Array a) v = string.Join(",", a.Cast<object>());
                Host.Lines.Add("? " + cmd.Substring(1) + " = " + (v is UnityEngine.Object uo ? uo.name : v));
            }
            else if (cmd.StartsWith("!"))
                Host.Lines.Add("! " + cmd.Substring(1) + " active=" + g.Find(cmd.Substring(1)).activeInHierarchy + " pos=" + g.Find(cmd.Substring(1)).transform.position + " rot=" + g.Find(cmd.Substring(1)).transform.localEulerAngles+ " scale=" + g.Find(cmd.Substring(1)).transform.localScale);
            else { Host.Lines.Add("> " + cmd); g.Do(cmd); }
            } catch (Exception e) { Host.Lines.Add("!! " + cmd + " " + e.Message); }
        }
        o.WriteLine(string.Join("\n", g.Lines.Skip(before).Where(l => !l.StartsWith("[sound] Music") && !l.StartsWith("[log]"))));
    }
}
public class KitchenScratch2
{
    readonly ITestOutputHelper o;
    public KitchenScratch2(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Probe()
    {
        string what = Environment.GetEnvironmentVariable("K7OBJ"), to = Environment.GetEnvironmentVariable("K7TO");
        float secs = float.Parse(Environment.GetEnvironmentVariable("K7S") ?? "1");
        Session g = Play.Game().Run("wait 2", "tap PlayButton", "wait 14", "tap ArrowRight", "wait 1", "tap ArrowRight", "wait 1");
        g.Run((Environment.GetEnvironmentVariable("K7PRE") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries));
        int before = g.Lines.Count;
        Input.Drag(g.Find(what + "/TouchCollider"), g.Find(to), secs);
        Camera cam = Camera.main;
        Transform obj = g.Find(what).transform;
        for (int i = 0; i < secs * 60 + 20; i++)
        {
            Host.Step();
            Ray ray = new Ray(cam.transform.position, (obj.position - cam.transform.position).normalized);
            RaycastHit[] hits = new RaycastHit[5];
            int n = Physics.RaycastNonAlloc(ray, hits, 15, 1 << 13);
            o.WriteLine(i + " " + obj.position + " v" + obj.GetComponent<Rigidbody>().velocity + " drag " + obj.GetComponent<Interactable>().DragAndDrop.IsDragging + " g" + SceneKit.Get(obj.GetComponent<Interactable>().DragAndDrop, "gestureScreenPosition") + " cam" + cam.transform.position + " " + cam.WorldToScreenPoint(obj.position) + " hits " + string.Join(",", hits.Take(n).Select(h => h.collider.transform.parent.name + "/" + h.collider.name + "@" + h.distance.ToString("0.0"))));
        }
        o.WriteLine("target " + cam.WorldToScreenPoint(g.Find(to).transform.position));
        o.WriteLine(string.Join("\n", g.Lines.Skip(before)));
        foreach (BoxCollider b in UnityEngine.Object.FindObjectsOfType<BoxCollider>())
        {
            Vector3 p = b.transform.position + b.center;
            if (Mathf.Abs(p.x - obj.position.x) < 1.5f && p.z < -3.5f && b.enabled) o.WriteLine("box " + Session.PathOf(b.transform) + " " + p + " " + b.size + " trig " + b.isTrigger);
        }
    }
}
