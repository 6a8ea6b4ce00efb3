/*
 * Runs the endless level. The constructor swaps the tagged player placeholder for a PlayerEndless,
 * builds per-friend star counters and quotas, aims the camera, reads the boss state from Stats,
 * and creates the terrain and the objects generator. It then either shows an objectives popup with
 * the player hidden or puts the player straight into the intro. In the intro state a center
 * message is shown, and its end callback calls InitFights, which starts the generator or spawns a
 * boss and switches to fighting. Each Update moves the player, the terrain and a trailing camera;
 * while fighting it also restores music on a timer and inserts predefined zones at set zone
 * counts.
 */
namespace Game {
    using pumpkin.display;
    using pumpkin.events;
    using UnityEngine;
    using Gui;
    using System.Collections.Generic;
    using Game.enemies;
    using Game.armory;
    using Obnotia.Utils;
    using Obnotia.Core;

    public class LevelEndless : Level {
        public ObjectsGenerator objectsGenerator {
            get { return m_generator; }
        }

        public Vector3 playerPosition {
            get { return m_player.clip.transform.position; }
        }

        public Vector3 cameraPosition {
            get { return m_camera.transform.position; }
        }

        public float playerSpeedZ {
            get { return (m_player as PlayerEndless).forwardSpeed; }
        }

        protected const string FX_CLOUDS = "effects/background_clouds";
        protected const string FX_CLOUDS_FRENZY = "effects/background_clouds_speed";
        /// <summary>
        /// Full shake duration in dt units; it is also the divisor that makes shake amplitude decay
        /// linearly.
        /// </summary>
        private const int SHAKE_TIME = 200;

        protected GuiPopupTutorial  m_popupTutorial;
        protected Camera            m_camera;
        protected Vector3           m_cameraPosition;
        protected int               m_nextIndexZonePredef;
        protected GameObject        m_fxClouds;
        protected Vector3           m_playerLookAtPosition;
        protected float             m_playerLookAtOffsetY;
        protected Vector3           m_cameraViewTarget;
        /// <summary>
        /// Countdown until the first gameplay track resumes; negative means nothing is pending.
        /// OnBossDefeated fills it with seconds times 1000, so it is counted in the same units as
        /// dt.
        /// </summary>
        protected float             m_timeToRestoreMusic;
        protected float             m_shakeTime;
        protected float             m_shakeFactor;
        /// <summary>
        /// m_starsCollection and m_powerUpsQuota are parallel lists indexed by friend type, each
        /// holding DataFriend.TOTAL_TYPES entries.
        /// </summary>
        protected List<int>         m_starsCollection;
        protected List<int>         m_powerUpsQuota;
        protected ProceduralLevel   m_terrain;

        public LevelEndless(GameDemo game)
            : base(game) {
            // Instantiate player.-
            GameObject assetPlayer = GameObject.FindGameObjectWithTag("Player");
            // The player is built at the placeholder's position, and the placeholder object is
            // then destroyed.
            m_player = new PlayerEndless(m_game, this, assetPlayer.transform.position, new Quaternion());
            GameObject.Destroy(assetPlayer);

            m_shakeTime = 0;
            m_starsCollection = new List<int>();
            m_powerUpsQuota = new List<int>();
            int quota = 0;
            for (int i = 0; i < DataFriend.TOTAL_TYPES; i++) {
                m_starsCollection.Add(0);
                quota = GameDemo.settings.dataFriends[i].quota;
                
                // Wasabi and honey own a quota reduction upgrade.-
                if (i == DataFriend.TYPE_WASABI || i == DataFriend.TYPE_LEMON) {
                    // For TYPE_WASABI and TYPE_LEMON, once that friend's upgrade register reaches
                    // 2, the quota is scaled by the upgrade bonus and floored. For example, quota
                    // 20 with bonus 0.75 becomes 15.
                    m_powerUpsQuota.Add((int)Mathf.Floor(quota * (Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_1 + i) >= 2 ? GameDemo.settings.dataUpgrades[3 + i].bonus[1] : 1)));
                } else {
                    m_powerUpsQuota.Add(quota);
                }
            }
            
            // Setup camera.-
            m_camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
            m_cameraPosition = m_camera.transform.position;
            // Divides the z gap by the cosine of the camera pitch to get the distance along the
            // view direction to the player's z plane. The offset is then the camera height above
            // the player minus that distance times the sine of pitch, so LookAt keeps the scene's
            // starting pitch. For example, pitch 30° and z gap 100 give distance 115.5 and drop
            // 57.7; with the camera 80 above the player, the offset is 22.3.
            float distanceCameraToPlayer = (m_player.z - m_cameraPosition.z) / Mathf.Cos(m_camera.transform.rotation.eulerAngles.x * Mathf.Deg2Rad);
            m_playerLookAtOffsetY = m_cameraPosition.y - m_player.y - distanceCameraToPlayer * Mathf.Sin(m_camera.transform.rotation.eulerAngles.x * Mathf.Deg2Rad);

            m_timeToRestoreMusic = -1;

            m_playerLookAtPosition = GameActor.GetVirtualPosition(m_player.position);
            m_playerLookAtPosition.y += m_playerLookAtOffsetY;
            m_camera.transform.LookAt(m_playerLookAtPosition);

            // Is there any boss already?-
            m_isBossInScene = Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_FIRST_BOSS_ACTIVE || Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_SECOND_BOSS_ACTIVE;
            GameActor.SetBridgeMode(m_isBossInScene);

            // Setup terrain.-
            m_terrain = new ProceduralLevel(this, assetPlayer.transform.position, m_isBossInScene);

            // Setup objects generator.-
            m_generator = new ObjectsGenerator(m_game, this, GameDemo.settings.dataZones, GameDemo.settings.dataZoneFormat);
            m_nextIndexZonePredef = 0;

            // Presentation screens.-
            if (Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_INACTIVE) {
                GuiPopupObjectives.ID_OBJECTIVE = GuiPopupObjectives.ID_OBJECTIVES_POWERUPS;
                GuiGame.instance.AddPopup(typeof(GuiPopupObjectives), "Swf/bh6_gui_elements.swf:mcGuiPopupMissions"+ GameDemo.settings.suffixHebrew);
               
                // Create player.-
                m_player.SetActive(false);
                Update(0);
            } else if (Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_TO_FIRST_BOSS) {
                GuiPopupObjectives.ID_OBJECTIVE = GuiPopupObjectives.ID_OBJECTIVES_BOSS1;
                GuiGame.instance.AddPopup(typeof(GuiPopupObjectives), "Swf/bh6_gui_elements.swf:mcGuiPopupMissionsBoss1" + GameDemo.settings.suffixHebrew);

                // Create player.-
                m_player.SetActive(false);
                Update(0);
            } else if (Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_TO_SECOND_BOSS) {
                GuiPopupObjectives.ID_OBJECTIVE = GuiPopupObjectives.ID_OBJECTIVES_BOSS2;
                GuiGame.instance.AddPopup(typeof(GuiPopupObjectives), "Swf/bh6_gui_elements.swf:mcGuiPopupMissionsBoss2" + GameDemo.settings.suffixHebrew);

                // Create player.-
                m_player.SetActive(false);
                Update(0);
            } else {
                SetPlayerInScene();
            }

            if (m_isBossInScene) {
                string sound = "mus_bighero6_miniboss";
                // The track suffix is "1" while the first boss is active and "2" otherwise.
                sound += Stats.instance.GetRegister(Stats.REG_BOSS_STATE)== Stats.BOSS_STATE_FIRST_BOSS_ACTIVE ? "1" : "2";
                AudioManager.instance.PlaySound(sound, AudioManager.DEFAULT_FADE_TIME);
            } else {
                AudioManager.instance.PlaySound("mus_bighero6_gameplay1", AudioManager.DEFAULT_FADE_TIME);
            }
        }

        /// <summary>
        /// The added value is clamped so the counter stops exactly at the quota. For example, with
        /// quota 10 and count 8, adding 5 adds only 2; the count becomes 10, the percentage reaches
        /// 100, and tutorial idFriend + 3 is requested. Ids outside the list are ignored.
        /// </summary>
        public void AddFriendQuota(int idFriend, int value) {
            if (idFriend >= 0 && idFriend < m_starsCollection.Count) {
                if (m_starsCollection[idFriend] + value > m_powerUpsQuota[idFriend]) { // Ensure equalling max value.-
                    value = m_powerUpsQuota[idFriend] - m_starsCollection[idFriend];
                }
                m_starsCollection[idFriend] += value;
                
                // The 1.0f factor forces float division, so 7 of 10 gives 70 rather than 0.
                float normValue = 100 * (m_starsCollection[idFriend] / (m_powerUpsQuota[idFriend] * 1.0f));
                if (normValue >= 100) {
                    (m_game.level as LevelEndless).CreateTutorial(idFriend + 3);// (3 = tutorial ID for W, 4 for F, 5 for T, 6 for H)
                }
                m_game.hud.SetPowerup(idFriend, normValue);
            }
        }

        public bool CheckFriendQuota(int idFriend) {
            return (idFriend >= 0 && idFriend < m_starsCollection.Count && m_starsCollection[idFriend] >= m_powerUpsQuota[idFriend]);
        }

        /// <summary>
        /// Succeeds only while fighting and with a full quota. The quota is subtracted rather than
        /// zeroed, and the HUD bar is updated before the friend is built. Known friend types are
        /// also marked in m_summons; any other id gets a plain FriendPlayer that is not marked.
        /// </summary>
        public FriendPlayer TryActivateFriend(int idFriend) {
            if (m_state != ST_FIGHTING) { return null; }
            if (!CheckFriendQuota(idFriend)) { return null; }
            m_starsCollection[idFriend] -= m_powerUpsQuota[idFriend];
            m_game.hud.SetPowerup(idFriend, 100 * (m_starsCollection[idFriend] / (m_powerUpsQuota[idFriend] * 1.0f)));

            FriendPlayer friend = null;
            switch (idFriend) {
                case DataFriend.TYPE_WASABI:
                    friend = new FriendWasabi(m_game, m_player as PlayerEndless, GameDemo.settings.dataFriends[idFriend]);
                    m_summons[DataFriend.TYPE_WASABI] = true;
                    break;
                case DataFriend.TYPE_FRED:
                    friend = new FriendFred(m_game, m_player as PlayerEndless, GameDemo.settings.dataFriends[idFriend]);
                    m_summons[DataFriend.TYPE_FRED] = true;
                    break;
                case DataFriend.TYPE_TOMAGO:
                    friend = new FriendTomago(m_game, m_player as PlayerEndless, GameDemo.settings.dataFriends[idFriend]);
                    m_summons[DataFriend.TYPE_TOMAGO] = true;
                    break;
                case DataFriend.TYPE_LEMON:
                    friend = new FriendHoney(m_game, m_player as PlayerEndless, GameDemo.settings.dataFriends[idFriend]);
                    m_summons[DataFriend.TYPE_LEMON] = true;
                    break;
                default:
                    friend = new FriendPlayer(m_game, m_player as PlayerEndless, GameDemo.settings.dataFriends[idFriend]);
                    break;
            }

            if (friend != null) {
                m_game.AddActor(friend);
                GuiHud.instance.SetActivePowerup(idFriend, true);
                summons = m_summons;
            }

            return friend;
        }

        protected bool CheckCreationPredefinedZones() {
            // Predefined zones are taken in list order, and entry n is inserted when the generator
            // has created exactly zoneBreak - 1 zones. For example, zoneBreak 5 makes it the fifth
            // zone, after 4 have been created.
            return (m_nextIndexZonePredef < GameDemo.settings.dataZonesPredef.Count && m_generator.IsCreationZoneEnabled() && GameDemo.settings.dataZonesPredef[m_nextIndexZonePredef].zoneBreak - 1 == m_generator.GetCountZonesCreated());
        }

        /// <summary>
        /// Acts only on a real state change. On entering the intro, it shows either the boss
        /// warning or the ready/fight message with weight 10. Both report back through
        /// OnEndClipEffect, and when the center slot refuses the message that callback is called
        /// directly so the fight still starts.
        /// </summary>
        protected override void SetState(int state) {
            if (m_state != state) {
                base.SetState(state);

                if (m_state == ST_INTRO_FIGHT) {
                    GuiManager.instance.ResetMinFPS();

                    if (m_isBossInScene) {
                        AudioManager.instance.PlaySound("snd_bh6_boss_warning_appear", AudioManager.DEFAULT_FADE_TIME);
                        ShowBossWarningMessage(OnEndClipEffect);
                    } else {
                        ClipEffect efx = m_game.SetClipEffect("Swf/bh6_gui_elements.swf:mcGuiMessages02" + GameDemo.settings.suffixHebrew, GameDemo.CLIP_EFX_CENTER, 10, OnEndClipEffect);
                        if (efx != null) {
                            efx.AddGuiControl("text_2", "mcGuiMessage01", "gui_txt_screen_message02" + GameDemo.settings.suffixHebrew, "STR_MSG_READY");
                            efx.AddGuiControl("text_2", "mcGuiMessage02", "gui_txt_screen_message02" + GameDemo.settings.suffixHebrew, "STR_MSG_FIGHT");
                        } else {
                            OnEndClipEffect(null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The four record messages share one center clip at weight 10; any other message id shows
        /// nothing.
        /// </summary>
        protected override void ShowMessage(int msg) {
            ClipEffect efx = null;
            switch (msg) {
                case MSG_NEWRECORD_COIN:
                    efx = m_game.SetClipEffect("Swf/bh6_gui_elements.swf:mcGuiMessages04" + GameDemo.settings.suffixHebrew, GameDemo.CLIP_EFX_CENTER, 10);
                    if (efx != null) {
                        efx.AddGuiControl("text", "mcGuiMessage04", "gui_txt_screen_message04" + GameDemo.settings.suffixHebrew, "STR_NEWRECORD_COIN");
                    }
                    break;
                case MSG_NEWRECORD_STAR:
                    efx = m_game.SetClipEffect("Swf/bh6_gui_elements.swf:mcGuiMessages04" + GameDemo.settings.suffixHebrew, GameDemo.CLIP_EFX_CENTER, 10);
                    if (efx != null) {
                        efx.AddGuiControl("text", "mcGuiMessage04", "gui_txt_screen_message04" + GameDemo.settings.suffixHebrew, "STR_NEWRECORD_STAR");
                    }
                    break;
                case MSG_NEWRECORD_HAZARD:
                    efx = m_game.SetClipEffect("Swf/bh6_gui_elements.swf:mcGuiMessages04" + GameDemo.settings.suffixHebrew, GameDemo.CLIP_EFX_CENTER, 10);
                    if (efx != null) {
                        efx.AddGuiControl("text", "mcGuiMessage04", "gui_txt_screen_message04" + GameDemo.settings.suffixHebrew, "STR_NEWRECORD_HAZARD");
                    }
                    break;
                case MSG_NEWRECORD_ENEMY:
                    efx = m_game.SetClipEffect("Swf/bh6_gui_elements.swf:mcGuiMessages04" + GameDemo.settings.suffixHebrew, GameDemo.CLIP_EFX_CENTER, 10);
                    if (efx != null) {
                        efx.AddGuiControl("text", "mcGuiMessage04", "gui_txt_screen_message04" + GameDemo.settings.suffixHebrew, "STR_NEWRECORD_ENEMY");
                    }
                    break;
            }
        }

        /// <summary>
        /// REG_TUTORIAL is a bit mask where bit n means tutorial n has been seen. Tutorials above 1
        /// stay blocked until bit 1 (value 2) is set; for example, tutorial 3 needs bit 1 set and
        /// bit 3 (value 8) clear before its popup is created.
        /// </summary>
        public void CreateTutorial(int idTutorial) {
            if (idTutorial > 1 && (Stats.instance.GetRegister(Stats.REG_TUTORIAL) & 2) == 0) {
                Debug.Log("enters here?");
                return;
            }

            if ((Stats.instance.GetRegister(Stats.REG_TUTORIAL) & (1 << idTutorial)) == 0) {  // Tutorial has not been seen? Show it.-
                m_game.hud.AddPopup(typeof(GuiPopupTutorial), "Swf/bh6_gui_elements.swf:mcGuPopupsTutorial" + idTutorial + GameDemo.settings.suffixHebrew, 0, 0, null);
                // The new tutorial popup is read back from the HUD right after it is added, and
                // its destroy callback clears m_popupTutorial.
                m_popupTutorial = m_game.hud.popup as GuiPopupTutorial;
                m_popupTutorial.callbackDestroy = OnTutorialDestroyed;
                m_popupTutorial.Init(idTutorial, 3000);
            }
        }

        public void ShowFrenzyMessage(ClipEffect.CallbackEffect callbackFunc = null) {
            ClipEffect efx = m_game.SetClipEffect("Swf/bh6_gui_elements.swf:mcGuiMessages05" + GameDemo.settings.suffixHebrew, GameDemo.CLIP_EFX_CENTER, 10, callbackFunc);
            if (efx != null) {
                efx.AddGuiControl("text", "mcGuiMessage05", "gui_txt_screen_message05" + GameDemo.settings.suffixHebrew, "STR_FRENZY_MODE");
            }
        }

        public void ShowBossWarningMessage(ClipEffect.CallbackEffect callbackFunc = null) {
            ClipEffect efx = m_game.SetClipEffect("Swf/bh6_gui_elements.swf:mcGuiMessages03" + GameDemo.settings.suffixHebrew, GameDemo.CLIP_EFX_CENTER, 10, callbackFunc);
            if (efx != null) {
                efx.AddGuiControl("text", "mcGuiMessage03", "gui_txt_screen_message01" + GameDemo.settings.suffixHebrew, "STR_WARNING");
            }
        }

        /// <summary>
        /// Enemies and obstacles leave through their disappearing removal, and bullets from weapons
        /// not owned by the player are flagged for deletion. The player's own bullets, and actors
        /// already flagged, are left alone.
        /// </summary>
        public void DisappearAllObjects() {
            for (int i = 0; i < m_game.actors.Count; i++) {
                if (!m_game.actors[i].isAwaitingDeletion) {
                    if (m_game.actors[i].IsType(GameDemo.TYPE_OBJ_ENEMY | GameDemo.TYPE_OBJ_OBSTACLE)) {
                        (m_game.actors[i] as Game.enemies.Enemy).RemoveDisappearing();
                    } else if (m_game.actors[i].IsType(GameDemo.TYPE_OBJ_BULLET)) {
                        if ((m_game.actors[i] as Game.armory.Bullet).weaponSource.owner != m_player) {
                            m_game.actors[i].isAwaitingDeletion = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// fightLevel is 1-based and selects BossData.dataList[fightLevel - 1]. The boss starts
        /// horizontally centered on the generator's page, 8 × bonusFactorDistance below and 20 ×
        /// bonusFactorDistance above the player in z and y, and first moves to initSeparation ahead
        /// of the player. Music is only started if that boss track is not already playing. Level 2
        /// also grants 5 stars to each of the four friends, clamped by AddFriendQuota.
        /// </summary>
        public void CreateBoss(int fightLevel) {
            string sound = "mus_bighero6_miniboss";
            sound = sound + fightLevel;
            if (!AudioManager.instance.IsPlayingSound(sound)) {
                AudioManager.instance.PlaySound(sound, AudioManager.DEFAULT_FADE_TIME);
            }

            Vector3 bossPosition = m_player.position;
            bossPosition.x = ObjectsGenerator.INIT_COLUMN + 0.5f * (ObjectsGenerator.PAGE_WIDTH - ObjectsGenerator.OFFSET_COLUMN);
            bossPosition.z -= 8 * GameDemo.settings.bonusFactorDistance;
            bossPosition.y += 20 * GameDemo.settings.bonusFactorDistance;
            Vector3 movePosition = m_player.position;
            movePosition.x = bossPosition.x;
            movePosition.z += BossData.dataList[fightLevel - 1].initSeparation;
            m_bossRef = new EnemyBoss(m_game, m_player as PlayerEndless, bossPosition.x, bossPosition.y, bossPosition.z, fightLevel - 1);
            m_bossRef.SetFollowPlayerProperties(BossData.dataList[fightLevel - 1].distanceAttack, -1);
            m_bossRef.SetInitAlignedMovement(movePosition);
            m_game.AddActor(m_bossRef);

            if (fightLevel == 2) {  // Give extra quota.-
                AddFriendQuota(DataFriend.TYPE_WASABI, 5);
                AddFriendQuota(DataFriend.TYPE_FRED, 5);
                AddFriendQuota(DataFriend.TYPE_TOMAGO, 5);
                AddFriendQuota(DataFriend.TYPE_LEMON, 5);
            }

            m_game.hud.SetBossHudVisible(true);
        }

        /// <summary>
        /// In boss mode no zones are generated; the boss is created and player speeds are doubled,
        /// with speedZ also scaled by PlayerData.speedFactor. The cloud effect is attached to the
        /// camera and pushed 230 units along its forward axis before the state becomes fighting.
        /// </summary>
        protected void InitFights() {
            if (m_isBossInScene) {
                int fightLevel = Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_FIRST_BOSS_ACTIVE ? 1 : 2;
                CreateBoss(fightLevel);
                m_player.speedX *= 2;
                m_player.speedZ *= 2 * PlayerData.speedFactor;
            } else {
                m_generator.StartCreation();
            }

            m_game.AttachFx(ref m_fxClouds, FX_CLOUDS, m_camera.transform);
            m_fxClouds.transform.position += (m_camera.transform.forward * 230);
            (m_player as PlayerEndless).OnStartCompetition();
            SetState(ST_FIGHTING);
        }

        public void SetPlayerInScene() {
            m_player.SetActive(true);
            (m_player as PlayerEndless).SetPlayerAppear();
            SetState(ST_INTRO_FIGHT);
        }

        public void OnLowFPS() {
            m_terrain.OnLowFPS();
        }

        /// <summary>
        /// Zone generation pauses, a boss with fight level GetRandom(1, 3) is created, and every
        /// enemy drops its follow-player action; the loop runs backward over the actor list.
        /// </summary>
        public void OnPlayerReachedTheBoss() {
            m_generator.SetPaused(true);

            AudioManager.instance.PlaySound("snd_bh6_boss_warning_appear", AudioManager.DEFAULT_FADE_TIME);

            CreateBoss(Obnotia.Utils.SCommon.GetRandom(1, 3));
            for (int i = m_game.actors.Count - 1; i >= 0; i--) {
                if (m_game.actors[i].IsType(GameDemo.TYPE_OBJ_ENEMY)) {
                    (m_game.actors[i] as Game.enemies.Enemy).CancelFollowPlayerAction();
                }
            }
        }

        public void OnEnemyDeleted(Game.enemies.Enemy enemy) {
            // Only enemies with a non-negative uniqueId are passed to the generator's column
            // unlock check.
            if (enemy.uniqueId >= 0) {
                m_generator.CheckToUnlockColumn(enemy.uniqueId);
            }
        }

        public override void OnBossDefeated() {
            base.OnBossDefeated();
            if (m_state == ST_FIGHTING) {
                AudioSource source = AudioManager.instance.PlaySound("mus_bighero6_gameplay2", AudioManager.DEFAULT_FADE_TIME);
                if (source != null) {
                    // Schedules the first gameplay track to resume one second before the second
                    // one ends; for example, a 60 s clip gives 59000.
                    m_timeToRestoreMusic = (source.clip.length - 1) * 1000;
                }
            }
        }

        /// <summary>
        /// AttachFx destroys the current cloud effect before attaching the new one, and the same
        /// 230-unit forward push as in InitFights is reapplied.
        /// </summary>
        public void OnFrenzyMode(bool enabled) {
            if (enabled) {
                m_game.AttachFx(ref m_fxClouds, FX_CLOUDS_FRENZY, m_camera.transform);
            } else {
                m_game.AttachFx(ref m_fxClouds, FX_CLOUDS, m_camera.transform);
            }
            m_fxClouds.transform.position += (m_camera.transform.forward * 230);
        }

        public override void OnEndProgress() {
            base.OnEndProgress();
            m_generator.CancelGeneration();
        }

        protected override void OnInit() {
            m_game.hud.InitializePowerUps();
            SetState(ST_INIT);
        }

        protected void OnEndClipEffect(ClipEffect efx) {
            // Acts only in the intro state; InitFights switches to fighting, so a later call does
            // not start the fights twice.
            if (m_state == ST_INTRO_FIGHT) {
                InitFights();
                CreateTutorial(GuiPopupTutorial.ID_TUTORIAL_MOVE);
            }
        }

        protected void OnTutorialDestroyed(GuiPopupTutorial tutorial) {
            m_popupTutorial = null;
            Debug.Log("destroyed tutorial reference");
        }

        /// <summary>
        /// Level 1 or lower shakes with amplitude 3 for 100, level 2 with 6 for 200, and higher
        /// levels with 10 for 200.
        /// </summary>
        public void DoCameraShake(int level) {
            m_shakeFactor = (level <= 1) ? 3 : (level == 2 ? 6 : 10);
            m_shakeTime = (level <= 1) ? 100 : SHAKE_TIME;
        }

        public override void Update(float dt) {
            // Update player actor.-
            m_player.Update(dt);

            // Terrain management.-
            m_terrain.OnPlayerMove(m_player.clip.transform.position);

            // Update camera.-
            m_cameraViewTarget = GameActor.GetVirtualPosition(m_player.position);
            // The camera works in the (z, y) plane of the virtual path. The direction from the
            // player to a point 350 ahead gives the path slope, and the camera sits 80 back along
            // that direction and 40 along its +90° perpendicular. On a flat path, a player at z =
            // 1000, y = 0 gives a camera at z = 920, y = 40, with x copied from the player.
            Vector2 PlayerPosition2D = new Vector2(m_cameraViewTarget.z, m_cameraViewTarget.y);
            Vector3 PlayerForwardPosition = GameActor.GetVirtualPosition(m_player.position + new Vector3(0, 0, 350));
            Vector2 PlayerForwardPosition2D = new Vector2(PlayerForwardPosition.z, PlayerForwardPosition.y);
            Vector2 playerDirection = PlayerForwardPosition2D - PlayerPosition2D, directionNormalized = playerDirection.normalized;
            Vector2 PerpendicularDirection = new Vector2(-directionNormalized.y, directionNormalized.x);
            float lookAtPlayerDepth = 80;
            float playerHorizontalOffset = 40;
            Vector2 cameraViewTarget = PlayerPosition2D - lookAtPlayerDepth * directionNormalized + playerHorizontalOffset * PerpendicularDirection;
            m_cameraPosition.z = cameraViewTarget.x;
            m_cameraPosition.y = cameraViewTarget.y;
            m_cameraPosition.x = m_player.x;
            if (m_shakeTime > 0) {
                m_shakeTime -= dt;
                if (m_shakeTime <= 0) {
                    m_camera.transform.localPosition = m_cameraPosition;
                } else {
                    // Shake amplitude decays linearly with remaining time over SHAKE_TIME; a level
                    // 1 shake starts at 3 × 100 / 200 = 1.5. When the timer runs out, the unshaken
                    // position is set again.
                    float factor = m_shakeFactor * m_shakeTime / SHAKE_TIME;
                    m_camera.transform.localPosition = m_cameraPosition + Random.insideUnitSphere * factor;
                }
            } else {
                m_camera.transform.position = m_cameraPosition;
            }
            m_playerLookAtPosition = m_cameraViewTarget;
            m_playerLookAtPosition.y += m_playerLookAtOffsetY;
            m_camera.transform.LookAt(m_playerLookAtPosition);

            if (m_state == ST_FIGHTING) {
                if (m_timeToRestoreMusic >= 0) {
                    m_timeToRestoreMusic -= dt;
                    if (m_timeToRestoreMusic < 0) {
                        AudioManager.instance.PlaySound("mus_bighero6_gameplay1", AudioManager.DEFAULT_FADE_TIME);
                    }
                }

                // On each fighting frame, either one predefined zone is inserted or the generator
                // advances, never both.
                if (CheckCreationPredefinedZones()) {
                    m_generator.CreateCustomZone(GameDemo.settings.dataZonesPredef[m_nextIndexZonePredef], GameDemo.settings.dataZonesPredef[m_nextIndexZonePredef].length);
                    m_nextIndexZonePredef++;
                } else {
                    m_generator.Update(dt);
                }
            }

            m_terrain.Update(dt);
        }

        /// <summary>
        /// The generator, lists and camera reference are released before base.Free, and the terrain
        /// is freed last.
        /// </summary>
        public override void Free() {
            AudioManager.instance.StopSound("snd_bh6_boss_warning_appear");
            m_popupTutorial = null;
            SApplication.DestroyAndNull(ref m_fxClouds);
            m_generator.Free();
            m_generator = null;
            m_starsCollection = null;
            m_powerUpsQuota = null;
            m_camera = null;
            base.Free();
            m_terrain.Free();
            m_terrain = null;
        }
    }
}
