/*
 * Tests the GLD level, season and timer units after a boot. A level-up survives a reboot into the
 * same data folder. The sixteenth level-up moves level 15 of season 1 to level 1 of season 2. A
 * timer started with zero duration reports reaching its target exactly once over three seconds of
 * frames.
 */
using System;
using Game.GLD;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class ProgressTests
    {
        [Fact]
        public void ALevelUpIsSavedAndReadBackOnTheNextRun()
        {
            string data = Play.NewDataFolder();
            Play.BootToCoverPage(dataFolder: data);
            TallenorRoot.GetInstance<GLDControl>().LevelUnit.LevelUp();
            Assert.Equal(2, TallenorRoot.GetInstance<GLDControl>().LevelUnit.CurrLevel);

            Play.BootToCoverPage(dataFolder: data);
            GLDControl gld = TallenorRoot.GetInstance<GLDControl>();
            Assert.Equal(2, gld.LevelUnit.CurrLevel);
            // Each boot counts as a play, so two boots into one folder give a PlayCount of 2.
            Assert.Equal(2, gld.LifeCycleUnit.LifeCycleRecordData.PlayCount);
        }

        [Fact]
        public void AfterFifteenLevelsTheNextSeasonStartsAtLevelOne()
        {
            Play.BootToCoverPage();
            GLDLevelUnit levels = TallenorRoot.GetInstance<GLDControl>().LevelUnit;
            // Starting at level 1, fourteen level-ups reach level 15 while still in season 1.
            for (int i = 1; i < 15; i++) levels.LevelUp();
            Assert.Equal((15, 1), (levels.CurrLevel, levels.CurrSeason));
            levels.LevelUp();
            Assert.Equal((1, 2), (levels.CurrLevel, levels.CurrSeason));
        }

        [Fact]
        public void ATimerReachingItsTargetIsReportedOnce()
        {
            Play.BootToCoverPage();
            int reached = 0;
            // Only SpecialOfferEnd is counted, so other timers firing cannot change the result.
            TallenorRoot.GetInstance<GLDTimerTargetReachedSignal>().AddListener(id => reached += id == GLDTimerId.SpecialOfferEnd ? 1 : 0);
            GLDControl gld = TallenorRoot.GetInstance<GLDControl>();
            gld.TimerUnit.StartTimer(GLDTimerId.SpecialOfferEnd, TimeSpan.Zero);
            Host.Run(3f);
            Assert.Equal(1, reached);
        }
    }
}
