/*
 * Checks game data and services without loading a scene: stat counting with its change events and
 * save round trip, unlock requirements and ranks, whether a new player can afford things, the
 * pools StaticController builds, and sound settings. Each test calls only the Init or Load methods
 * it needs instead of booting the game.
 */
using System.Collections.Generic;
using System.Linq;
using Dordevel;
using UnityEngine;
using Xunit;

public class BootDataTests : GameTest
{
    [Fact]
    public void PlayerDeathsAreCountedToldAndKeptInTheSave()
    {
        // Records every stat change event as a pair of the type and the new running total.
        var changes = new List<(PlayerStatsCounter.StatType, float)>();
        PlayerStatsCounter.Init();
        PlayerStatsCounter.OnStatChange.AddListener((type, value) => changes.Add((type, value)));
        // Only the first object is marked CurrentPlayer, so only its destruction counts as the
        // player's death.
        var player = new GameObject("player").AddComponent<Tree>();
        player.Type = DestroybleObject.ObjectType.CurrentPlayer;
        var enemy = new GameObject("enemy").AddComponent<Tree>();

        PlayerStatsCounter.DestroyObject(player, enemy, Weapon.WeaponType.Maingun);
        // The player destroying the enemy with Ram raises no event, and RamKill is still 0 after
        // the reload.
        PlayerStatsCounter.DestroyObject(enemy, player, Weapon.WeaponType.Ram);
        // AddStat adds to the total and reports the sum: 1, then 1 + 2 = 3.
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchKill, 1);
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchKill, 2);
        Assert.Equal(new[] { (PlayerStatsCounter.StatType.Death, 1f), (PlayerStatsCounter.StatType.DeathMatchKill, 1f),
            (PlayerStatsCounter.StatType.DeathMatchKill, 3f) }, changes);

        PlayerStatsCounter.Save();
        SavePrefs.Save();
        // Clearing Initialized makes Init read the prefs again. Calling PlayerStatsCounter.Init
        // afterwards loads the stats from them, so the checks below test the stored values.
        SavePrefs.Initialized = false;
        SavePrefs.Init();
        PlayerStatsCounter.Init();
        Assert.Equal(1, PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.Death));
        Assert.Equal(3, PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchKill));
        Assert.Equal(0, PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.RamKill));
    }

    [Fact]
    public void RequirementsAreMetFromTheirLevelAndRanksFollowTheLevel()
    {
        // English is set so that the requirement text reads "Level 3".
        Localizator.SwitchLanguage(SystemLanguage.English);
        // A fresh PlayerParams has the starting level. Tank 1 and technology level 1 open at level
        // 3, while level 2 needs more than level 3.
        StaticData.PlayerParams = new PlayerParams();
        var tank = TankParamsList.GetTank(1);
        var levels = TechnologiesList.Instance.Technologies[0].TankClass[0].Levels;
        Assert.True(TankParamsList.GetTank(0).Requirements.Avaible && levels[0].Requirement.Avaible);
        Assert.False(tank.Requirements.Avaible || levels[1].Requirement.Avaible);
        Assert.Equal("Level 3", tank.Requirements.ToString());
        StaticData.PlayerParams.Level = 3;
        Assert.True(tank.Requirements.Avaible && levels[1].Requirement.Avaible);
        Assert.False(levels[2].Requirement.Avaible);

        // GetRankInfo gives the rank held at a level, and level 99 still gives one.
        // GetRankInfoOnLevel gives a rank only at the level where it starts, so level 4 gives null
        // and level 5 gives sergeant.
        Assert.Equal("rank_private", RankList.GetRankInfo(1).Name);
        Assert.Equal("rank_corporal", RankList.GetRankInfo(4).Name);
        Assert.Equal("rank_general", RankList.GetRankInfo(99).Name);
        Assert.Equal("rank_sergeant", RankList.GetRankInfoOnLevel(5).Name);
        Assert.Null(RankList.GetRankInfoOnLevel(4));
    }

    [Fact]
    public void ANewPlayerAffordsTheFirstUpgradeButNotTheSecondTank()
    {
        SavePrefs.Init();
        PlayerInfo.Init();
        // The starting money covers the first level of the first tank class of every technology,
        // but not the price of tank 1.
        Assert.All(TechnologiesList.Instance.Technologies, t => Assert.True(PlayerInfo.Check(PlayerInfo.Param.Money, t.TankClass[0].Levels[0].Price)));
        Assert.False(PlayerInfo.Check(TankParamsList.GetTank(1).Price));
    }

    [Fact]
    public void StaticControllerBuildsEveryPoolFromItsTemplate()
    {
        StaticController.Load();
        // A fresh load builds 50 bullets, 10 lasers and 40 collectable items. Every bullet type
        // can then be launched at least once.
        Assert.Equal(50, StaticController.BulletController.BulletsParent.GetListOf<BulletBase>().Count);
        Assert.Equal(10, StaticController.BulletController.LaserParent.GetListOf<LaserBullet>().Count);
        Assert.Equal(40, StaticController.CollectableItemsController.transform.GetListOf<CollectableItem>().Count);
        Assert.All(System.Enum.GetValues(typeof(BulletController.BulletsType)).Cast<BulletController.BulletsType>(),
            type => Assert.NotNull(BulletController.Launch(type, Vector3.zero, Vector3.forward * 1000, 1, DestroybleObject.Faction.Friend, 0, 0)));
        ExplosionController.Show(ExplosionController.ExplosionType.Building, Vector3.one);
        // Showing one building explosion leaves exactly one Explosion under its parent, counting
        // inactive ones.
        Assert.Single(StaticController.ExplosionController.BuildingExplParent.GetListOf<Explosion>(true));
        Assert.Empty(Errors);
    }

    [Fact]
    public void SoundsAndMusicPlayOnlyWhenOnAndTheLevelsAreSaved()
    {
        StaticData.Sound = true;
        StaticData.Music = true;
        SoundManager.Play("click");
        // Two music requests in a row leave one MainMusic playing the later clip, fight_music.
        SoundManager.PlayMusic("menu_music");
        SoundManager.PlayMusic("fight_music");
        EngineLoop.Run(1);
        var music = Object.FindObjectOfType<MainMusic>().GetComponent<AudioSource>();
        Assert.Single(Object.FindObjectsOfType<MainMusic>());
        Assert.True(music.isPlaying);
        Assert.Equal("fight_music", music.clip.name);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "click");

        // With both levels at 0, a new sound does not play, the music volume is 0 and the saved
        // Sound pref is 0.
        SoundManager.SetSoundLevel(0);
        SoundManager.SetMusicLevel(0);
        SoundManager.Play("tank_buy");
        Assert.Equal((0f, 0f, 0), (SoundManager.GetSoundLevel(), music.volume, SavePrefs.GetInt("Sound", 1)));
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s != music);
        // Music level 1 gives a volume of 0.6 and saves the Music pref as 1.
        SoundManager.SetMusicLevel(1);
        Assert.Equal((0.6f, 1), (music.volume, SavePrefs.GetInt("Music")));
    }
}
