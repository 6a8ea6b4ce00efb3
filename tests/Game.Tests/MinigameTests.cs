using System;
using System.IO;
using System.Reflection;
using UnityPlayer;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class MinigameTests
    {
        readonly ITestOutputHelper m_out;
        public MinigameTests(ITestOutputHelper o) { m_out = o; }

        static object F(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f.GetValue(o);
            }
            throw new Exception(name);
        }

        object FindDO(pumpkin.display.DisplayObjectContainer c, string n, string path)
        {
            foreach (pumpkin.display.DisplayObject d in (System.Collections.Generic.List<pumpkin.display.DisplayObject>)F(c, "m_children"))
            {
                string p = path + "/" + d.name + "(v" + d.visible + " me" + d.mouseEnabled + (d is pumpkin.display.DisplayObjectContainer ? " mc" + ((pumpkin.display.DisplayObjectContainer)d).mouseChildrenEnabled : "") + ")";
                if (d.name == n) m_out.WriteLine(p);
                if (d is pumpkin.display.DisplayObjectContainer) FindDO((pumpkin.display.DisplayObjectContainer)d, n, p);
            }
            return null;
        }
        [Fact]
        public void Explore()
        {
            using (Player player = new Player("SceneMinigame", Path.GetTempFileName()))
            {
                player.Wait(6f);
                foreach (string p in new[] { "body_down", "body_middle", "body_up", "leg_r", "leg_l", "arm_l", "arm_r", "head" })
                    player.Drag("pf_gui_selectpiece_" + p + "(Clone)", 512, 384);
                player.Wait(9f);
                player.Click("btnContinue");
                player.Wait(3f);
                player.Click("btnNext");
                player.Wait(3f);
                m_out.WriteLine("screen " + player.CurrentScreen + " inst " + Gui.GuiGame.instance);
                object btn = FindDO(MovieClipOverlayCameraBehaviour.instance.stage, "btnPause", "");
                m_out.WriteLine(player.Log);
            }
        }
    }
}
