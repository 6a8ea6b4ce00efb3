using System.IO;
using Game;
using Obnotia.Core;
using UnityEngine;
using UnityPlayer;
using Player = UnityPlayer.Player;
using Xunit;

namespace Tests
{
    public class SpotTests
    {
        // Job: a Spot takes its markers from the scene's "spots/<id>" holder and moves its camera holder through
        // the state machine: a zoom-out asked for while zooming in waits in the queue until the zoom-in ends. A camera
        // shake asked for during another one leaves the camera where it rested.
        [Fact]
        public void SpotReadsItsMarkersAndQueuesCameraMoves()
        {
            using (Player player = new Player("SceneContent", Path.GetTempFileName()))
            {
                // The holder is renamed "spots" after creation so Spot finds it by that name; its
                // position becomes the player marker checked below.
                GameObject spots = SApplication.Instantiate("spots", new Vector3(10f, 0f, 5f));    // the scene's spots model
                spots.name = "spots";
                Spot spot = new Spot(1, 2);
                Animation cam = spot.clip.animation;
                Assert.Equal(new Vector3(10f, 0f, 5f), spot.GetMarker(Spot.PLAYER));

                Transform camera = Tests.Play.Field<GameObject>(spot, "m_camera").transform;
                Vector3 rest = camera.localPosition;
                spot.DoCameraShake(3);
                spot.Update(100f);
                Assert.NotEqual(rest, camera.localPosition);
                // This shake is asked for while the first one runs; 500 later the camera must be
                // back at its rest position, not still shaking.
                spot.DoCameraShake(1);
                spot.Update(500f);
                Assert.Equal(rest, camera.localPosition);

                spot.OnZoomIn();
                Assert.True(cam.IsPlaying("cam_pos01toin"));
                // A zoom-out asked for during the zoom-in is queued: 500 later the zoom-in still
                // plays, and after another 500 the zoom-out clip has started.
                spot.OnZoomOut();
                spot.Update(500f);
                Assert.True(cam.IsPlaying("cam_pos01toin"));
                spot.Update(500f);
                Assert.True(cam.IsPlaying("cam_intopos01"));
                spot.Update(1000f);
                spot.OnChangeView();
                Assert.True(cam.IsPlaying("cam_pos01to02"));
            }
        }
    }
}
