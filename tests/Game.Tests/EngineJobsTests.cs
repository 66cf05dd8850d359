/*
 * Exercises engine-only library pieces against StandInEngine: a state machine driven by hashed
 * event ids, a prototype pool that spawns and recycles objects, two procedural mesh builders, a
 * two-finger drag measure, a frame-time source, a resource-backed version record and curve
 * presets. Most tests call StandInEngine.Reset first, while the Fsm and curve tests build only
 * plain objects and skip it. Engine time moves only when a test calls Step or Run, which is what
 * lets timed behaviour such as a delayed recycle be checked at exact points.
 */
using System.Collections.Generic;
using System.Linq;
using FsmFramework;
using FsmFrameworkInternals;
using Periscope;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The first commit's library parts that need only the engine: the state machine, the object
    /// factory, the procedural meshes and the Periscope utilities.
    /// </summary>
    public class EngineJobsTests
    {
        /// <summary>
        /// Compares the squared distance against 1e-8, so two vectors pass when they lie within
        /// 1e-4 of each other; the message prints both so a failure shows the actual value.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            var d = expected - actual;
            Assert.True(d.x * d.x + d.y * d.y + d.z * d.z < 1e-8f, "expected " + expected + " but was " + actual);
        }

        [Fact]
        public void Fsm_runs_guarded_transitions_and_queued_events_in_order()
        {
            // Every state entry, exit and transition action appends to log, so the final list is
            // the trace of what the machine ran and in what order.
            var log = new List<string>();
            var fsm = new Fsm();
            // EventSignal.Hash turns event names into ints; EventSignal.Name(go) later maps the
            // hash back to its name.
            int go = EventSignal.Hash("Go"), back = EventSignal.Hash("Back");
            bool open = false;
            var idle = fsm.CreateState("Idle", () => log.Add("enter Idle"), () => log.Add("exit Idle"));
            // Entering Run posts Back from inside the handler: it waits until Go is done.
            var run = fsm.CreateState("Run", () => { log.Add("enter Run"); fsm.Post(back); }, () => log.Add("exit Run"));
            // The last argument is the guard: the Idle to Run transition fires only while open is
            // true.
            idle.CreateTransition(go, run, () => log.Add("go"), () => open);
            // A transition with no target state is internal; logging CurrentEvent.Consumed shows
            // the event already counts as consumed while its action runs.
            idle.CreateTransition(Fsm.Signal.Update, () => log.Add("tick consumed=" + fsm.CurrentEvent.Consumed));
            run.CreateTransition(back, idle, () => log.Add("back"));

            fsm.Post(go);              // before Start: dropped
            fsm.Start();
            fsm.Post(go);              // guard closed: nothing happens
            fsm.Post(Fsm.Signal.Update); // internal transition: no exit or entry
            open = true;
            fsm.Post(go);

            // Trace: Start logs enter Idle, the closed-guard Go logs nothing, Update logs the
            // tick, then the open Go runs exit, action, entry; the Back posted during enter Run is
            // handled only after that, adding exit Run, back, enter Idle, eight entries in all.
            Assert.Equal(new[] { "enter Idle", "tick consumed=True", "exit Idle", "go", "enter Run", "exit Run", "back", "enter Idle" }, log);
            Assert.Equal("Go", EventSignal.Name(go));

            // A throwing action drops its event and the one it posted: the next Post is handled.
            int fail = EventSignal.Hash("Fail");
            idle.CreateTransition(fail, () => { fsm.Post(back); throw new System.InvalidOperationException(); });
            Assert.Throws<System.InvalidOperationException>(() => fsm.Post(fail));
            fsm.Post(Fsm.Signal.Update);
            Assert.Equal("tick consumed=True", log.Last());
            // Nine is the eight entries above plus the one tick, so the thrown Fail added nothing.
            Assert.Equal(9, log.Count);
        }

        [Fact]
        public void ObjectFactory_spawns_recycles_and_reuses_a_pooled_instance()
        {
            StandInEngine.Reset();
            var prototype = new GameObject("Coin");

            // Spawning from a prototype GameObject gives a new clone carrying an
            // ObjectFactoryInstance that records its state.
            var first = ObjectFactory.Spawn(prototype);
            var instance = first.GetComponent<ObjectFactoryInstance>();
            Assert.NotSame(prototype, first);
            Assert.True(ObjectFactory.IsInstance(first));
            Assert.True(first.activeSelf);
            Assert.Equal(ObjectInstanceState.Spawned, instance.state);

            // Recycling keeps the object but deactivates it and marks it Pooled.
            ObjectFactory.Recycle(first);
            Assert.False(first.activeSelf);
            Assert.Equal(ObjectInstanceState.Pooled, instance.state);

            // Spawning by name with a position takes the pooled clone back instead of building
            // another, so the pool under that name still holds one object.
            var second = ObjectFactory.Spawn("Coin", new Vector3(1, 2, 3));
            Assert.Same(first, second);
            Assert.True(second.activeSelf);
            Near(new Vector3(1, 2, 3), second.transform.position);
            Assert.Single(ObjectFactory.Pool["Coin"]);
            // The prototype came as a GameObject, so it has no spawn message to broadcast.
            Assert.DoesNotContain(StandInEngine.Log, line => line.StartsWith("Error"));

            // A timed recycle waits its time out.
            ObjectFactory.Recycle(second, 0.5f);
            // 0.4 s of the 0.5 s delay leaves it active; the next 0.2 s crosses the limit at 0.6 s
            // in total.
            StandInEngine.Run(0.4f);
            Assert.True(second.activeSelf);
            StandInEngine.Run(0.2f);
            Assert.False(second.activeSelf);

            // Another object named Coin takes the name over, and it is what is spawned.
            var other = new GameObject("Coin");
            var third = ObjectFactory.Spawn(other);
            Assert.Same(other, third.GetComponent<ObjectFactoryInstance>().prototype.gameObject);
        }

        [Fact]
        public void RoundedBox_moves_the_template_vertices_to_its_size_and_radii()
        {
            StandInEngine.Reset();
            var template = new Mesh();
            template.vertices = new[] { new Vector3(1, 1), new Vector3(0.5f, 0.5f), new Vector3(0.2f, 0.2f), new Vector3(-1, 1), new Vector3(0, -2) };
            // Red tells outer (< 0.25), mid and inner; green marks the tail, whose blue is its blend weight.
            template.colors = new[] { new Color(0, 0, 0), new Color(0.5f, 0, 0), new Color(1, 0, 0), new Color(0, 0, 0), new Color(0, 1, 0.5f) };
            var go = new GameObject("Bubble");
            var filter = go.AddComponent<MeshFilter>();
            var box = go.AddComponent<RoundedBox>();
            box.sharedMesh = template;
            // With size 10 by 6 the half extents are 5 and 3; the expected corner centre (4, 2)
            // sits 1 in from each, so the outer radius is 1.
            box.size = new Vector2(10, 6);
            box.uv = new Rect { width = 10, height = 6 };
            box.tailPosition = new Vector2(1, -1);
            box.tailScale = new Vector3(2, 2, 2);
            box.updateDefinition = true;

            StandInEngine.Step();

            var mesh = filter.sharedMesh;
            Assert.NotSame(template, mesh);
            var v = mesh.vertices;
            // Worked: the outer vertex lies at 45 degrees from (4, 2), so 4 + cos 45 ≈ 4.70711 on
            // each axis; the mid vertex uses 0.9, giving 4 + 0.9 × 0.70711 ≈ 4.63640.
            Near(new Vector3(4.70711f, 2.70711f, 0), v[0]);   // outer: corner centre (4, 2) + radius 1
            Near(new Vector3(4.63640f, 2.63640f, 0), v[1]);   // mid: midRadius 0.9 from the centre
            Near(new Vector3(4, 2, 0), v[2]);                 // inner: on the centre
            Near(new Vector3(-4.70711f, 2.70711f, 0), v[3]);  // top-left corner
            Near(new Vector3(5, -7, 0), v[4]);                // tail: scaled, at the bottom-right edge
            Assert.Equal(Color.clear, mesh.colors[0]);
            Assert.Equal(Color.white, mesh.colors[2]);
            // The tail vertex's blend weight of 0.5 shows up as 0.5 in every channel of its
            // colour.
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), mesh.colors[4]);
            // UV x is the position over the 10-wide rect starting at 0: 4.70711 / 10 = 0.47071.
            Assert.Equal(0.47071f, mesh.uv[0].x, 4);
            Near(new Vector3(1, 1, 0), template.vertices[0]); // the template is left alone
        }

        [Fact]
        public void CircleMesh_builds_its_ring_when_enabled()
        {
            StandInEngine.Reset();
            var go = new GameObject("Glow");
            // The object starts inactive so the ring comes from the activation below, not from
            // AddComponent.
            go.SetActive(false);
            var circle = go.AddComponent<CircleMesh>();
            circle.stepCount = 4;
            circle.innerRadius = 1;
            circle.outerRadius = 2;
            circle.radialMapping = true;

            go.SetActive(true);

            Assert.NotNull(go.GetComponent<MeshRenderer>());
            var mesh = go.GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal("ColorWheel", mesh.name);
            // Four steps give five positions round the ring, the first repeated to close it, each
            // with an inner and an outer vertex: 5 × 2 = 10.
            Assert.Equal(10, mesh.vertices.Length);
            // Vertices alternate inner and outer, so the first quad is the triangles (0, 1, 2) and
            // (2, 1, 3).
            Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, mesh.triangles.Take(6));
            Near(new Vector3(0, 1, 0), mesh.vertices[0]);  // inner, at the top
            Near(new Vector3(2, 0, 0), mesh.vertices[3]);  // outer, a quarter turn clockwise
            Assert.Equal(Color.black, mesh.colors[0]);
            Assert.Equal(Color.white, mesh.colors[3]);
            // Vertex 3 is the outer vertex of step 1 of 4, so u = 1/4, and with radialMapping v =
            // 1 on the outer edge.
            Assert.Equal(new Vector2(0.25f, 1), mesh.uv[3]);
        }

        [Fact]
        public void RetroInput_finds_no_spacing_change_when_two_fingers_pan_together()
        {
            StandInEngine.Reset();
            // Both fingers move by (50, 50) from their last positions, so their 100-pixel spacing
            // is unchanged and the spacing delta is zero.
            var last = new[] { new Touch(0, new Vector2(100, 100), Vector2.zero, TouchPhase.Moved), new Touch(1, new Vector2(200, 100), Vector2.zero, TouchPhase.Moved) };
            StandInEngine.SetTouches(new Touch(0, new Vector2(150, 150), new Vector2(50, 50), TouchPhase.Moved), new Touch(1, new Vector2(250, 150), new Vector2(50, 50), TouchPhase.Moved));

            Assert.Equal(0f, PelviVio.Shared.RetroInput.DragSpacingDelta(new Vector2(150, 100), last), 4);
            // Clearing the touches keeps them out of later tests, since the engine state is
            // static.
            StandInEngine.SetTouches();
        }

        [Fact]
        public void RealTime_makes_its_object_on_first_use_and_follows_the_frames()
        {
            StandInEngine.Reset();

            // Before any frame has run, deltaTime reads 1/60, and reading it creates the single
            // RealTime object checked next.
            Assert.Equal(1f / 60f, RealTime.deltaTime);
            Assert.Single(StandInEngine.GameObjects, g => g.name == "RealTime" && g.GetComponent<RealTime>() != null);

            StandInEngine.Step();

            Assert.Equal(StandInEngine.FrameTime, RealTime.deltaTime, 5);
        }

        [Fact]
        public void VersionInfo_reads_the_versionInfo_resource()
        {
            StandInEngine.Reset();
            // With no versionInfo resource added yet, BundleVersion is the empty string.
            Assert.Equal("", VersionInfo.BundleVersion);

            var info = ScriptableObject.CreateInstance<VersionInfo>();
            info.bundleVersion = "1.4.2";
            info.buildDate = "2013-06-01";
            StandInEngine.AddResource("versionInfo", info);

            Assert.Equal("1.4.2", VersionInfo.BundleVersion);
            Assert.Equal("2013-06-01", VersionInfo.BuildDate);
        }

        [Fact]
        public void AnimationCurvePreset_gives_the_keys_of_a_constant_and_a_linear_curve()
        {
            // Constant(3) evaluates to 3 at any time; Linear(2, 6) runs from 2 at time 0 to 6 at
            // time 1, so time 0.5 gives 4.
            var constant = new AnimationCurve(AnimationCurvePreset.Constant(3));
            var linear = new AnimationCurve(AnimationCurvePreset.Linear(2, 6));

            Assert.Equal(3, constant.Evaluate(0.7f), 5);
            Assert.Equal(2, linear.Evaluate(0), 5);
            Assert.Equal(4, linear.Evaluate(0.5f), 5);
            Assert.Equal(6, linear.Evaluate(1), 5);
        }
    }
}
