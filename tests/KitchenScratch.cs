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
        }
        o.WriteLine(string.Join("\n", g.Lines.Skip(before).Where(l => !l.StartsWith("[sound] Music") && !l.StartsWith("[log]"))));
    }
}
