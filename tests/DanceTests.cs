/*
 * Tests the gesture-drawn dance. Strokes are drawn by the host from the shape templates and scored
 * by a point-cloud recognizer set up with DrawTest on a scene object. StartDance builds a stage
 * with a DanceControl, stub judges and a ContestData bound in the injector, and its Dance record
 * gathers what the static draw and contest signals report. Each test then runs frames until the
 * tip shows a prompt, draws the asked shape or a wrong one, and checks successes, misses, played
 * clips and the time scale.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Contest;
using Game.GLD;
using strange.extensions.injector.impl;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class DanceTests
    {
        /// <summary>
        /// A cap in unscaled seconds, so the dance loop ends even if the dance never does.
        /// </summary>
        private const float TimeLimit = 60f;

        private static readonly string[] Shapes = { "v", "o", "one", "l", "slash", "c", "z", "fish", "m", "w" };

        /// <summary>
        /// The resource name matches the template name the recognizer is scored against,
        /// "gestures_" plus the shape.
        /// </summary>
        private static PointCloudGestureTemplate Template(string shape) => Resources.Load<PointCloudGestureTemplate>("FingerCloud/gestures_" + shape);

        [Fact]
        public void EachDrawnShapeScoresHighestAgainstItsOwnTemplate()
        {
            Play.BootToCoverPage();
            // Fresh static signals, so listeners left by earlier tests do not fire here.
            Play.NewStaticSignals();
            GameObject surface = Host.SceneObject("DrawSurface");
            PointCloudRegognizer recognizer = surface.AddComponent<PointCloudRegognizer>();
            surface.AddComponent<DrawTest>();
            foreach (string shape in Shapes) recognizer.AddTemplate(Template(shape));
            List<PointCloudGesture> strokes = new List<PointCloudGesture>();
            DrawSignals.DrawGestureSignal.AddListener(strokes.Add);
            // One frame lets the recognizer and DrawTest start before the first stroke.
            Host.Frame();

            foreach (string shape in Shapes)
            {
                Host.Draw(Template(shape));
                // Two seconds between strokes keeps each one a separate gesture.
                Host.Run(2f);
            }

            // For every stroke, the shape whose template scores highest must be the shape drawn,
            // in drawing order.
            Assert.Equal(Shapes, strokes.Select(g => Shapes.OrderByDescending(s => g.GetTemplateScore("gestures_" + s)).First()));
        }

        [Fact]
        public void DrawingEveryPromptedShapeDancesEveryMoveToTheEnd()
        {
            Dance dance = StartDance(3);

            while (!dance.Ended && Time.unscaledTime < TimeLimit)
            {
                Host.Frame();
                // Only answered while the tip is in play, with the shape read back from the log.
                if (dance.Tip.InPlay) DrawPrompt(dance, Prompt());
            }

            // Three moves give six successes, two shapes per move, with no misses.
            Assert.Equal(6, dance.Successes);
            Assert.Equal(0, dance.Misses);
            Assert.Equal(new[] { "cyrwheel_dance01", "cyrwheel_dance02", "cyrwheel_dance03" }, dance.Played);
            Assert.Equal(2, dance.Data.effectData.Count);
            // Once the dance has ended the time scale is back at 1.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AnotherShapeIsAMissAndTheMoveIsReplayed()
        {
            Dance dance = StartDance(1);
            Play.RunUntil(() => dance.Tip.InPlay);
            // Any shape other than the prompt is a miss.
            DrawPrompt(dance, Shapes.First(s => s != Prompt()));

            Assert.Equal(1, dance.Misses);
            Play.RunUntil(() => dance.Played.Count == 3);
            // After the miss a lose clip plays, lose01 or lose02, and then the first move starts
            // over.
            Assert.Matches("cyrwheel_lose0[12]", dance.Played[1]);
            Assert.Equal("cyrwheel_dance01", dance.Played[2]);
            dance.Control.Clear();
        }

        [Fact]
        public void ADrawTypedRightAfterAShapeAskedEarlyInALinesTimeScoresTheShape()
        {
            Dance dance = StartDance(1);
            // With only gesture id 2 left every prompt is the same shape, which the test later
            // asserts is "o".
            TallenorRoot.GetInstance<GLDControl>().ContestUnit.GetPossibleGestures().RemoveAll(id => id != 2);

            // The draw is typed three seconds in, soon after the shape is asked and early in the
            // time it allows.
            Player.Program.Execute("wait 3");
            Player.Program.Execute("draw " + Prompt());
            Play.RunUntil(() => !dance.Tip.InPlay);

            Assert.Equal("o", Prompt());
            Assert.Equal((1, 0), (dance.Successes, dance.Misses));
            dance.Control.Clear();
        }

        [Fact]
        public void ThePauseButtonFreezesTheDanceAndResumeRestoresTheDrawingSpeed()
        {
            Dance dance = StartDance(1);
            Play.RunUntil(() => dance.Tip.InPlay);

            Host.Tap(Button("contest_pause"));
            Host.Run(0.5f);
            // Pausing stops time completely.
            Assert.Equal(0f, Time.timeScale);
            Host.Tap(Button("m_ButtonResume"));
            Host.Run(1f);

            Assert.Null(Object.FindObjectOfType<ContestPausePopup>());
            // Resume closes the popup and restores 0.08, the slowed speed used while a shape is
            // being drawn.
            Assert.Equal(0.08f, Time.timeScale);
            dance.Control.Clear();
        }

        [Fact]
        public void ThePauseMapButtonAtAShapeOpensTheMapAtFullSpeed()
        {
            Dance dance = StartDance(1);
            Play.RunUntil(() => dance.Tip.InPlay);

            Host.Tap(Button("contest_pause"));
            Host.Run(0.5f);
            Host.Tap(Button("m_ButtonMap"));
            while (!Play.SceneLoaded(2, "Map")) Host.Frame();

            // Leaving for the map from the pause popup brings the time scale back to 1.
            Assert.Equal(1f, Time.timeScale);
        }

        /// <summary>
        /// Holds what one dance reports through the signals, plus the clips the role played.
        /// </summary>
        private sealed class Dance
        {
            public DanceControl Control;
            public ContestData Data;
            public DrawTip Tip;
            public readonly List<string> Played = new List<string>();
            public int Successes;
            public int Misses;
            public bool Ended;
        }

        /// <summary>A dance of the first moves of the hoop, made as the contest scene makes it, past its ready sequence.</summary>
        private static Dance StartDance(int moves)
        {
            Play.BootToCoverPage();
            Play.NewStaticSignals();
            TallenorRoot.GetInstance<GLDControl>().FTUEUnit.CompleteStep(GLDFTUEStepId.Contest);
            Dance dance = new Dance { Data = new ContestData { contestType = ContestType.Cyrwheel } };
            ContestStepConfigData config = new ContestStepConfigData();
            // Steps 1 to moves from the cyrwheel config, so StartDance(3) takes steps 1, 2 and 3.
            for (int i = 1; i <= moves; i++) dance.Data.stepDataList.Add(config.GetStepData(ContestType.Cyrwheel, i));
            InjectionBinder.Instance.Bind(typeof(ContestData), dance.Data);

            GameObject stage = Host.SceneObject("Dance");
            stage.AddComponent<PointCloudRegognizer>();
            stage.AddComponent<DrawTest>();
            dance.Control = stage.AddComponent<DanceControl>();
            ContestNPCControl judges = Host.SceneObject("Judges").AddComponent<ContestNPCControl>();
            // The judges get three judge animators and two miss camera points written into their
            // private fields.
            Play.Set(judges, "m_JudgeArray", Enumerable.Range(0, 3).Select(i => Host.SceneObject("judge" + i, judges.transform).AddComponent<Animator>()).ToArray());
            Play.Set(judges, "m_CameraMissTrans", Enumerable.Range(0, 2).Select(i => Host.SceneObject("judge_camera" + i, judges.transform).transform).ToArray());
            Play.Set(dance.Control, "m_NPCControl", judges);

            DrawSignals.DrawSuccessSignal.AddListener((position, complete) => dance.Successes++);
            DrawSignals.DrawMissSignal.AddListener(() => dance.Misses++);
            // Assigned rather than latched: Ended is true only while the latest step signal
            // carried ContestSceneStep.Dance.
            ContestSignals.ContestStepSingal.AddListener(step => dance.Ended = step == ContestSceneStep.Dance);
            dance.Control.Init();
            Host.Frame();
            // Hooked after the first frame and before Play, so every clip of the dance is
            // recorded.
            TallenorRoot.GetInstance<TallenorRoleControl>().CurRole.Animation.m_OnPlayAnimation = data => dance.Played.Add(data.AnimName);
            dance.Control.AddClipEvent();
            dance.Control.Play();
            dance.Tip = Object.FindObjectOfType<DrawTip>();
            return dance;
        }

        /// <summary>The shape last shown, as the player reports it.</summary>
        private static string Prompt() => Play.Log.Last(line => line.StartsWith("[draw] ")).Split(' ')[1];

        /// <summary>Draws the shape and lets the prompt end.</summary>
        private static void DrawPrompt(Dance dance, string shape)
        {
            // One frame lets the stroke be recognized before waiting for the prompt to end.
            Host.Draw(Template(shape));
            Host.Frame();
            Play.RunUntil(() => !dance.Tip.InPlay);
        }

        /// <summary>
        /// Picks the first active object with this name that carries a TallenorUINormalButton,
        /// skipping same-named objects without one.
        /// </summary>
        private static GameObject Button(string name) => Host.ActiveObjects.First(g => g.name == name && g.GetComponent<TallenorUINormalButton>() != null);
    }
}
