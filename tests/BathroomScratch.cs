using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BathroomScratch
{
    readonly ITestOutputHelper o;
    public BathroomScratch(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Trace()
    {
        Session s = Play.Game().Run("wait 2", "tap PlayButton", "wait 14");
        for (int i = 0; i < 5; i++) s.Run("tap ArrowRight", "wait 1.2");
        int from = s.Lines.Count;
        s.Lines.Add("away: " + string.Join(",", new[]{"Neil","Mia","Gus","Coco","Matt"}.Where(k => !SceneController.instance.GetRoom(1).RoomCharacters.Exists(c => c.name == k))));
        string kid = Environment.GetEnvironmentVariable("KID") ?? "Mia";
        foreach (string line0 in File.ReadAllLines("/tmp/bath/cmds.txt"))
        {
            string line = line0.Replace("$K", kid);
            if (line.StartsWith("@"))
            {
                string[] w = line.Substring(1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                GameObject go = s.Find(w[0]);
                if (go == null) { s.Lines.Add("@ " + w[0] + " null"); continue; }
                string extra = "";
                for (int k = 1; k < w.Length; k++)
                {
                    string[] cm = w[k].Split('.');
                    var comp = go.GetComponents<Component>().First(c => c.GetType().Name == cm[0]);
                    extra += " " + w[k] + "=" + Session.Format(SceneKit.Get(comp, cm[1]));
                }
                s.Lines.Add("@ " + w[0] + " " + (go == null ? "null" : go.transform.position + " parent " + go.transform.parent.name + " active " + go.activeInHierarchy + extra));
                continue;
            }
            if (line.StartsWith("scr "))
            {
                foreach (string n in line.Substring(4).Split(' ')) { var go = s.Find(n); s.Lines.Add("scr " + n + " " + Camera.main.WorldToScreenPoint(go.transform.position)); }
                continue;
            }
            if (line.StartsWith("ray "))
            {
                GameObject go = s.Find(line.Substring(4)); var cp = Camera.main.transform.position; var r = new Ray(cp, (go.transform.position - cp).normalized); var hs = new RaycastHit[5]; int n = Physics.RaycastNonAlloc(r, hs, 15, 1 << 13);
                string hits = "ray " + go.transform.position + ":"; for (int h = 0; h < n; h++) hits += " " + Session.PathOf(hs[h].collider.transform) + "@" + hs[h].point; s.Lines.Add(hits);
                continue;
            }
            s.Lines.Add("> " + line);
            s.Do(line);
        }
        foreach (var a in Host.AllComponents<AudioSource>()) if (a.isPlaying) s.Lines.Add("playing " + a.name + " " + (a.clip != null ? a.clip.name : "") + " loop " + a.loop);
        foreach (var l in s.Lines.Skip(from)) o.WriteLine(l);
    }
}
