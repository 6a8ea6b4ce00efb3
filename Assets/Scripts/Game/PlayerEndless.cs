/*
 * Controls the player's flying character in endless mode: Update moves it forward along z at
 * m_speedZ times m_factorSpeed, eases x toward a clamped target while tilting, and reports
 * distance milestones to the HUD and level. CheckControls turns key input into a steering
 * direction and feeds DashControl, whose activation callback narrows one lateral limit for a dash.
 * Attacks fire the two Handgun weapons through delayed events. A state machine (GameActor states
 * plus frenzy and defeat-with-record states) and the timers in m_events sequence frenzy and boost
 * mode, hit reactions, defeat and the end of the level. Pickups, shields and friend powerups come
 * back through OnItemGrabbed, OnHit and the friend callbacks, and Free releases effects, sounds
 * and weapons.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.utils;
using Game.armory;
using Obnotia;
using Obnotia.Core;
using Obnotia.Utils;

namespace Game {
    public class PlayerEndless : Player {
        
        /// <summary>
        /// Set from outside before a run starts. OnStartCompetition reads it once, clears it and
        /// starts a bonus (boost) frenzy.
        /// </summary>
        public static bool initFlagFrenzyMode = false;
        
        public const float MAX_PITCH = 4f;
        
        /// <summary>
        /// Model prefab that CreateCharacter instantiates.
        /// </summary>
        protected const string MODEL_HIRO = "player/aniPlayer";
        
        /// <summary>
        /// Bone paths relative to the character model, resolved once in the constructor. The hand
        /// bones hold the hand models and the fire-fist effects.
        /// </summary>
        protected const string BONE_HAND_LEFT = "point_players/Bip_b_1/Bip_b_1 Pelvis/Bip_b_1 Spine/Bip_b_1 Spine1/" +
            "Bip_b_1 Spine2/Bip_b_1 Neck/Bip_b_1 L Clavicle/Bip_b_1 L UpperArm/Bip_b_1 L Forearm/Bone_fx_firehand_l";
        
        protected const string BONE_HAND_RIGHT = "point_players/Bip_b_1/Bip_b_1 Pelvis/Bip_b_1 Spine/Bip_b_1 Spine1/" +
            "Bip_b_1 Spine2/Bip_b_1 Neck/Bip_b_1 R Clavicle/Bip_b_1 R UpperArm/Bip_b_1 R Forearm/Bone_fx_firehand_r";
        
        /// <summary>
        /// The foot bones are looked up with transform.Find, not SApplication.FindBone. They hold
        /// the turbine effects and the dash trail effects.
        /// </summary>
        protected const string BONE_FOOT_LEFT = "point_players/Bip_b_1/Bip_b_1 Pelvis/Bip_b_1 Spine/Bip_b_1 L Thigh/" + 
            "Bip_b_1 L Calf/Bip_b_1 L Foot/link_rocketfoot_l";
        
        protected const string BONE_FOOT_RIGHT = "point_players/Bip_b_1/Bip_b_1 Pelvis/Bip_b_1 Spine/Bip_b_1 R Thigh/" +
            "Bip_b_1 R Calf/Bip_b_1 R Foot/link_rocketfoot_r";
        
        /// <summary>
        /// Mount points for an active friend. CheckControls attaches two friend types to the right
        /// one and two to the left one.
        /// </summary>
        protected const string BONE_POWERUP_LEFT = "point_players/Bip_b_1/Bip_b_1 Pelvis/Bip_b_1 Spine/Bip_b_1 " + 
            "Spine1/Bip_b_1 Spine2/Bip_b_1wing_l/Bone_powerup_l";
        
        protected const string BONE_POWERUP_RIGHT = "point_players/Bip_b_1/Bip_b_1 Pelvis/Bip_b_1 Spine/Bip_b_1 " + 
            "Spine1/Bip_b_1 Spine2/Bip_b_1wing_r/Bone_powerup_r";
        
        /// <summary>
        /// The spine is the anchor for most body-wide effects: warnings, shields, frenzy
        /// transitions and coin bonus.
        /// </summary>
        protected const string BONE_SPINE = "point_players/Bip_b_1/Bip_b_1 Pelvis/Bip_b_1 Spine";
        
        /// <summary>
        /// The head bone receives the hit and finisher effects in OnHit.
        /// </summary>
        protected const string BONE_HEAD = "point_players/Bip_b_1/Bip_b_1 Pelvis/Bip_b_1 Spine/Bip_b_1 Spine1/" + 
            "Bip_b_1 Spine2/Bip_b_1 Neck/Bip_b_1 Head";
        
        /// <summary>
        /// Effect prefab paths passed to AttachFx or Instantiate. The boost and frenzy variants are
        /// chosen by the isBonus flag or by the event id.
        /// </summary>
        protected const string FX_TURBINE_FOOT = "effects/baymax_turbine_foot";
        
        protected const string FX_HIT_PLAYER = "effects/hit_player";
        
        protected const string FX_HIT_PLAYER_FINISHER = "effects/hit_player_finisher";
        
        protected const string FX_WARNING_HEALTH = "effects/baymax_alert_defeat";
        
        protected const string FX_DEFEAT = "effects/baymax_defeat";
        
        protected const string FX_SHIELD = "effects/baymax_frenzy_mode";
        
        protected const string FX_NONFRENZY_SHIELD = "effects/baymax_shield";
        
        protected const string FX_COIN_BONUS = "effects/pick_coin_02";
        
        protected const string FX_DASH_LEFT = "effects/baymax_evasive_left";
        
        protected const string FX_DASH_RIGHT = "effects/baymax_evasive_right";
        
        protected const string FX_FRENZY_INTRO = "effects/baymax_frenzy_intro";
        
        protected const string FX_FRENZY_END = "effects/baymax_frenzy_end";
        
        protected const string FX_FRENZY_WARNING = "effects/baymax_frenzy_alert";
        
        protected const string FX_BOOST_INTRO = "effects/baymax_boost_intro";
        
        protected const string FX_BOOST_MODE = "effects/baymax_boost_mode";
        
        protected const string FX_BOOST_WARNING = "effects/baymax_boost_alert";
        
        protected const string FX_SHIELD_BOOST = "effects/baymax_boost_mode";
        
        protected const string FX_BOOST_END = "effects/baymax_boost_end";
        
        /// <summary>
        /// Animation clip names bound to state ids in InitAnimationStates.
        /// </summary>
        protected const string ANIM_STAND = "player_flying";
        
        protected const string ANIM_HIT = "player_hit";
        
        protected const string ANIM_ATTACK_LEFT = "player_attackright";
        
        protected const string ANIM_ATTACK_RIGHT = "player_attackleft";
        
        protected const string ANIM_APPEAR = "player_appear";
        
        protected const string ANIM_DEFEAT = "player_defeat";
        
        protected const string ANIM_DEFEAT_WIN = "player_defeatscore";
        
        protected const string ANIM_WIN = "player_defeatboss";
        
        protected const string ANIM_FRENZY = "player_frenzy";
        
        protected const string ANIM_FRENZY_START = "player_frenzystart";
        
        protected const string ANIM_FRENZY_END = "player_frenzyend";
        
        /// <summary>
        /// Event ids passed to m_events.ScheduleEvent and dispatched in OnEvent. They must stay
        /// distinct from one another.
        /// </summary>
        protected const int EV_ATTACK_RIGHT = 1;
        
        protected const int EV_ATTACK_LEFT = 2;
        
        protected const int EV_FRENZY_MODE = 3;
        
        protected const int EV_WAIT_END = 4;
        
        protected const int EV_PLAY_SOUND_GOUP = 6;
        
        protected const int EV_DASH_COOLDOWN = 7;
        
        protected const int EV_FRENZY_INTRO = 8;
        
        protected const int EV_FRENZY_WARNING = 9;
        
        protected const int EV_DISAPPEARS_OBJECTS = 10;
        
        protected const int EV_RESTORE_TIMESCALE = 11;
        
        protected const int EV_BOOST_INTRO = 12;
        
        protected const int EV_BOOST_MODE = 13;
        
        protected const int EV_BOOST_WARNING = 14;
        
        /// <summary>
        /// Fallback timer set to the length of the defeat or win animation. If it fires while the
        /// player is still in one of those states, it calls OnEndAnimation directly. OnEndAnimation
        /// cancels it when the animation end arrives first, so the end sequence runs once.
        /// </summary>
        protected const int EV_HACK_DEFEAT = 15;
        
        protected const int EV_SOUND_WARNING_HEALTH = 16;
        
        protected const int EV_VO_SWEET = 17;
        
        /// <summary>
        /// Extra states on top of GameActor's own. isInFrenzyMode treats the three frenzy ids as
        /// one mode.
        /// </summary>
        protected const int ST_FRENZY = 100;
        
        protected const int ST_FRENZY_START = 101;
        
        protected const int ST_FRENZY_END = 102;
        
        protected const int ST_DEFEAT_WIN = 103;
        
        /// <summary>
        /// Indices into m_weapons. They match the order in which the constructor adds the two
        /// handguns.
        /// </summary>
        protected const int WEAPON_RIGHT = 0;
        
        protected const int WEAPON_LEFT = 1;
        
        /// <summary>
        /// Pitch of the wind loop at the speed recorded when the competition starts. Update adds it
        /// as an offset.
        /// </summary>
        protected const float INIT_SOUND_PITCH = 0.5f;
        
        /// <summary>
        /// Repeat interval of the low-health warning sound. Event delays are in milliseconds, as
        /// the animation length × 1000 conversions show.
        /// </summary>
        protected const float TIME_SOUND_WARNING_HEALTH = 6000.0f;
        
        /// <summary>
        /// These are static, so every instance shares them. Each constructor overwrites them from
        /// PlayerData.
        /// </summary>
        protected static float MAX_ROTATION_Z = 30.0f;
        
        protected static float SPEED_ROTATION_Z = 0.11f;
        
        /// <summary>
        /// Steering direction: -1 left, 0 none, +1 right. It scales both the lateral movement and
        /// the tilt in Update.
        /// </summary>
        protected float m_forceSpeedX;
        
        /// <summary>
        /// While true, z does not advance and forwardSpeed reports 0.
        /// </summary>
        protected bool m_pauseAdvance;
        
        /// <summary>
        /// Lateral target position. Update moves it by input within the limits, and the real x
        /// eases toward it.
        /// </summary>
        protected float m_targetX;
        
        /// <summary>
        /// Current lateral clamps for m_targetX. A dash narrows one side to the dash destination.
        /// </summary>
        protected float m_limitLeft;
        
        protected float m_limitRight;
        
        /// <summary>
        /// Limits last set through SetLimitMovement. OnDashCompleted restores the current limits
        /// from these.
        /// </summary>
        protected float m_defaultLimitLeft;
        
        protected float m_defaultLimitRight;
        
        /// <summary>
        /// Tilt around z, eased toward m_targetRotZ each frame and applied to the model rotation.
        /// </summary>
        protected float m_currentRotZ;
        
        /// <summary>
        /// z at the moment the competition starts. Distance is measured from here.
        /// </summary>
        protected float m_startPositionZ;
        
        /// <summary>
        /// Forward speed when the competition starts. It is the lower end of the pitch mapping in
        /// Update.
        /// </summary>
        protected float m_startSpeedZ;
        
        /// <summary>
        /// Distance in world units. m_currentDistanceMeters is the rounded display value, and it
        /// only grows.
        /// </summary>
        protected float m_currentDistance;
        
        protected int m_currentDistanceMeters;
        
        protected int m_coins;
        
        protected Transform m_boneHandLeft;
        
        protected Transform m_boneHandRight;
        
        protected Transform m_boneFootLeft;
        
        protected Transform m_boneFootRight;
        
        protected Transform m_bonePowerupLeft;
        
        protected Transform m_bonePowerupRight;
        
        protected Transform m_boneSpine;
        
        protected Transform m_boneHead;
        
        protected float m_targetRotZ;
        
        /// <summary>
        /// The active friend powerup, or null. A new one can only be activated while this is null,
        /// so at most one is active.
        /// </summary>
        protected FriendPlayer m_currentFriend;
        
        protected List<Handgun> m_weapons;
        
        /// <summary>
        /// True from a successful dash activation until Update reaches the narrowed limit and calls
        /// OnDashCompleted.
        /// </summary>
        protected bool m_dashActivated;
        
        /// <summary>
        /// Cooldown gate. A successful dash clears it, and EV_DASH_COOLDOWN sets it again.
        /// </summary>
        protected bool m_dashEnabled;
        
        /// <summary>
        /// Multiplier on lateral movement and tilt speed. It is 1 normally and
        /// PlayerData.dashFactorSpeed during a dash.
        /// </summary>
        protected float m_factorSpeedDash;
        
        /// <summary>
        /// Effect instances owned by the player, created through AttachFx, PlayFx or Instantiate
        /// and destroyed in Free.
        /// </summary>
        protected GameObject m_fxHit;
        
        protected GameObject m_fxTurbineFootLeft;
        
        protected GameObject m_fxTurbineFootRight;
        
        protected GameObject m_fxHandLeft;
        
        protected GameObject m_fxHandRight;
        
        protected GameObject m_fxWarningHealth;
        
        protected GameObject m_fxFireHandsLeft;
        
        protected GameObject m_fxFireHandsRight;
        
        protected GameObject m_fxShield;
        
        protected GameObject m_fxNonFrenzyShield;
        
        protected GameObject m_fxCoinBonus;
        
        protected GameObject m_fxDash;
        
        protected GameObject m_fxTransitionFrenzy;
        
        /// <summary>
        /// Looping wind sound. Its pitch follows forward speed in Update.
        /// </summary>
        protected AudioSource m_audioSource;
        
        /// <summary>
        /// Speed used for the last pitch update. The pitch is recomputed only when forwardSpeed
        /// changes.
        /// </summary>
        protected float m_oldSpeedForPitch;
        
        /// <summary>
        /// Multiplier on m_speedZ. It equals m_bonusSpeed outside frenzy, is replaced by the frenzy
        /// factor when the intro ends, and goes back when frenzy ends.
        /// </summary>
        protected float m_factorSpeed;
        
        /// <summary>
        /// A frenzy request made while the state did not allow it. Update retries it once the state
        /// is back to normal.
        /// </summary>
        protected bool m_flagFrenzy;
        
        /// <summary>
        /// While true, OnHit destroys the attacker and takes no damage. It is set for frenzy and by
        /// the non-frenzy shield.
        /// </summary>
        protected bool m_shieldEnabled;
        
        /// <summary>
        /// Multiplier applied to incoming damage in OnHit. It is the product of the bonuses of the
        /// unlocked defense upgrades.
        /// </summary>
        protected float m_armorFactor;
        
        /// <summary>
        /// Base speed multiplier from the first two speed upgrades. The third upgrade only applies
        /// during frenzy.
        /// </summary>
        protected float m_bonusSpeed;
        
        /// <summary>
        /// True until the boss distance is reached once. Only players whose boss register shows one
        /// full defeat start with it set.
        /// </summary>
        protected bool m_waitingBoss;
        
        protected DashControl m_dashControl;
        
        /// <summary>
        /// Static and reset to zero by each constructor. It is exposed read-only through
        /// frameIncrementZ.
        /// </summary>
        private static float m_frameIncrementZ;
        
        public static float frameIncrementZ {
            get {
                return m_frameIncrementZ;
            }
        }
        
        /// <summary>
        /// Same product Update uses to advance z, or 0 while advance is paused. For example,
        /// m_speedZ 10 and m_factorSpeed 1.2 give 12.
        /// </summary>
        public float forwardSpeed {
            get {
                if ((m_pauseAdvance == false)) {
                    return (m_speedZ * m_factorSpeed);
                }
                return 0f;
            }
        }
        
        public float healthRegeneration {
            get {
                return m_healthRegeneration;
            }
            set {
                m_healthRegeneration = value;
            }
        }
        
        public float distanceTraveled {
            get {
                return m_currentDistance;
            }
        }
        
        public int distanceTraveledMeters {
            get {
                return m_currentDistanceMeters;
            }
        }
        
        public FriendPlayer currentFriend {
            get {
                return m_currentFriend;
            }
        }
        
        public Transform boneSpine {
            get {
                return m_boneSpine;
            }
        }
        
        /// <summary>
        /// True during the start animation, the active phase and the end animation of frenzy.
        /// </summary>
        public bool isInFrenzyMode {
            get {
                return ((((m_state == ST_FRENZY) 
                            || (m_state == ST_FRENZY_START)) 
                            || (m_state == ST_FRENZY_END)));
            }
        }
        
        /// <summary>
        /// The base constructor builds the model first, because the bone lookups below read m_clip.
        /// Both limits start at the spawn x, so no lateral movement is possible until
        /// SetLimitMovement widens them.
        /// </summary>
        public PlayerEndless(GameDemo game, Level level, Vector3 position, Quaternion rotation) : 
                base(game, level, position, rotation) {
            m_currentFriend = null;
            m_isInCompetition = false;
            m_flagFrenzy = false;
            m_frameIncrementZ = 0f;
            MAX_ROTATION_Z = PlayerData.tiltMaxAngle;
            SPEED_ROTATION_Z = PlayerData.tiltSpeed;
            m_boneHandLeft = SApplication.FindBone(m_clip, BONE_HAND_LEFT);
            m_boneHandRight = SApplication.FindBone(m_clip, BONE_HAND_RIGHT);
            m_bonePowerupLeft = SApplication.FindBone(m_clip, BONE_POWERUP_LEFT);
            m_bonePowerupRight = SApplication.FindBone(m_clip, BONE_POWERUP_RIGHT);
            m_boneSpine = SApplication.FindBone(m_clip, BONE_SPINE);
            m_boneHead = SApplication.FindBone(m_clip, BONE_HEAD);
            m_weapons = new List<Handgun>();
            // Each handgun targets enemies and obstacles, reports its returning projectile to
            // OnHandReturned, and has its own clip hidden. The visible hands are the separate hand
            // effects attached below.
            m_weapons.Add(new Handgun(game, this, this, PlayerData.offsetArmRight, GameDemo.settings.dataWeapons[0], 
                            "dummy_object"));
            m_weapons[WEAPON_RIGHT].SetTargets(GameDemo.TYPE_OBJ_ENEMY | GameDemo.TYPE_OBJ_OBSTACLE);
            m_weapons[WEAPON_RIGHT].OnBulletReturned = new Handgun.CallbackAttack(this.OnHandReturned);
            m_weapons[WEAPON_RIGHT].clip.SetActive(false);
            m_weapons.Add(new Handgun(game, this, this, PlayerData.offsetArmLeft, GameDemo.settings.dataWeapons[1], 
                            "dummy_object"));
            m_weapons[WEAPON_LEFT].SetTargets(GameDemo.TYPE_OBJ_ENEMY | GameDemo.TYPE_OBJ_OBSTACLE);
            m_weapons[WEAPON_LEFT].OnBulletReturned = new Handgun.CallbackAttack(this.OnHandReturned);
            m_weapons[WEAPON_LEFT].clip.SetActive(false);
            // Collision footprint in the x/z plane, first centred on the spawn point. Update
            // repositions it every competition frame.
            m_boundsBodyDepth = new Rect((m_position.x - (PlayerData.collisionBodyWidth * 0.5f)), (m_position.z - 
                        (PlayerData.collisionBodyDepth * 0.5f)), PlayerData.collisionBodyWidth, PlayerData.collisionBodyDepth);
            m_pauseAdvance = false;
            m_targetX = x;
            m_limitLeft = x;
            m_limitRight = x;
            m_defaultLimitLeft = m_limitLeft;
            m_defaultLimitRight = m_limitRight;
            m_currentRotZ = 0f;
            m_targetRotZ = 0f;
            m_dashControl = new DashControl(2, 400f);
            m_dashControl.onActiveAction = new DashControl.ActivationCallback(this.OnDashActivated);
            m_factorSpeedDash = 1f;
            m_dashActivated = false;
            m_dashEnabled = true;
            m_startPositionZ = m_position.z;
            m_startSpeedZ = 0f;
            m_currentDistance = 0f;
            m_currentDistanceMeters = 0;
            m_coins = 0;
            m_oldSpeedForPitch = 0f;
            // Speed upgrades multiply: with register 0 the value is 1, with 1 it is bonus[0], and
            // with 2 or more it is bonus[0] × bonus[1].
            m_bonusSpeed = (((Stats.instance.GetRegister(Stats.REG_SPEED_UPGRADES) >= 1) ? GameDemo.settings.dataUpgrades[0].bonus[0] : 1f) * 
                        ((Stats.instance.GetRegister(Stats.REG_SPEED_UPGRADES) >= 2) ? GameDemo.settings.dataUpgrades[0].bonus[1] : 1f));
            m_factorSpeed = m_bonusSpeed;
            m_fxHit = null;
            m_fxTurbineFootLeft = null;
            m_fxTurbineFootRight = null;
            m_fxCoinBonus = null;
            m_fxDash = null;
            m_fxTransitionFrenzy = null;
            // The state is set before the foot bones are looked up and the effects are attached.
            GotoState(GameActor.ST_NORMAL);
            m_boneFootLeft = m_clip.transform.Find(BONE_FOOT_LEFT);
            m_boneFootRight = m_clip.transform.Find(BONE_FOOT_RIGHT);
            m_game.AttachFx(ref m_fxTurbineFootLeft, FX_TURBINE_FOOT, m_boneFootLeft, true);
            m_game.AttachFx(ref m_fxTurbineFootRight, FX_TURBINE_FOOT, m_boneFootRight, true);
            m_game.AttachFx(ref m_fxHandLeft, "player/aniPlayerHandL", m_boneHandLeft, true);
            m_game.AttachFx(ref m_fxHandRight, "player/aniPlayerHandR", m_boneHandRight, true);
            // The boss trigger in Update is armed only when the stats register equals the
            // full-defeat-once value.
            m_waitingBoss = ((Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_FULL_DEFEAT_ONCE));
            // The wind loop starts silent in pitch. Update raises it once the competition starts
            // and speed changes.
            m_audioSource = AudioManager.instance.PlaySound("snd_bighero6_wind_loop", AudioManager.DEFAULT_FADE_TIME);
            if ((m_audioSource != null)) {
                m_audioSource.pitch = 0f;
            }
            // Defense upgrades stack the same way, up to three factors. For example, register 2
            // gives bonus[0] × bonus[1] × 1.
            m_armorFactor = (((Stats.instance.GetRegister(Stats.REG_DEFENSE_UPGRADES) >= 1) ? GameDemo.settings.dataUpgrades[2].bonus[0] : 1f) * 
                        ((Stats.instance.GetRegister(Stats.REG_DEFENSE_UPGRADES) >= 2) ? GameDemo.settings.dataUpgrades[2].bonus[1] : 1f) * 
                        ((Stats.instance.GetRegister(Stats.REG_DEFENSE_UPGRADES) >= 3) ? GameDemo.settings.dataUpgrades[2].bonus[2] : 1f));
        }
        
        /// <summary>
        /// During a dash only the defaults are stored, so the narrowed dash limit stays in force.
        /// OnDashCompleted then copies the new defaults into the current limits.
        /// </summary>
        public void SetLimitMovement(float left, float right) {
            if ((m_dashActivated == false)) {
                m_limitLeft = left;
                m_limitRight = right;
            }
            m_defaultLimitLeft = left;
            m_defaultLimitRight = right;
        }
        
        /// <summary>
        /// Pauses or resumes forward motion. Lateral control and animation keep running.
        /// </summary>
        public void StopAdvance(bool stop) {
            m_pauseAdvance = stop;
        }
        
        /// <summary>
        /// ST_INIT plays the appear animation. CheckControls ignores all input in that state, and
        /// OnEndAnimation moves on to ST_NORMAL.
        /// </summary>
        public void SetPlayerAppear() {
            GotoState(GameActor.ST_INIT);
        }
        
        /// <summary>
        /// Updates the HUD, and then the warnings from the health fraction. At 0.4 the spine
        /// warning effect is attached. At 0.15 the warning sound also starts and repeats every
        /// TIME_SOUND_WARNING_HEALTH. Above 0.5 the effect is removed, and above 0.19 the sound and
        /// its timer stop.
        /// </summary>
        public override void SetHealth(float health) {
            base.SetHealth(health);
            float healthFactor = (m_health / m_initHealth);
            m_game.hud.SetPlayerHealth(healthFactor, (m_healthRegeneration > 0));
            if ((healthFactor <= 0.5f)) {
                if ((m_fxWarningHealth == null)) {
                    m_game.AttachFx(ref m_fxWarningHealth, FX_WARNING_HEALTH, m_boneSpine, true);
                }
            }
            else {
                if ((m_fxWarningHealth != null)) {
                    SApplication.DestroyAndNull(ref m_fxWarningHealth);
                }
            }
            // The sound starts only when no repeat is pending, so repeated hits below the
            // threshold do not restart it.
            if (((healthFactor <= 0.19f) 
                        && (m_events.GetRemainingTime(EV_SOUND_WARNING_HEALTH) == 0f))) {
                AudioManager.instance.PlaySound("snd_bighero6_player_warning", AudioManager.DEFAULT_FADE_TIME);
                m_events.ScheduleEvent(EV_SOUND_WARNING_HEALTH, TIME_SOUND_WARNING_HEALTH);
            }
            else {
                if ((healthFactor > 0.19f)) {
                    AudioManager.instance.StopSound("snd_bighero6_player_warning");
                    m_events.CancelEvent(EV_SOUND_WARNING_HEALTH, false);
                }
            }
        }
        
        /// <summary>
        /// The third argument of each entry is the state taken when the clip ends. Hit and attacks
        /// return to ST_NORMAL, the frenzy start leads into ST_FRENZY and the frenzy end returns to
        /// normal. State 6 is the hit state that OnHit uses.
        /// </summary>
        protected override void InitAnimationStates() {
            AddState(GameActor.ST_NORMAL, ANIM_STAND, 0, false);
            AddState(6, ANIM_HIT, GameActor.ST_NORMAL, false);
            AddState(ST_ATTACK_LEFT, ANIM_ATTACK_LEFT, GameActor.ST_NORMAL, false);
            AddState(ST_ATTACK_RIGHT, ANIM_ATTACK_RIGHT, GameActor.ST_NORMAL, false);
            AddState(GameActor.ST_INIT, ANIM_APPEAR, 0, true);
            AddState(ST_DEFEAT, ANIM_DEFEAT, 0, true);
            AddState(ST_DEFEAT_WIN, ANIM_DEFEAT_WIN, 0, true);
            AddState(ST_FRENZY, ANIM_FRENZY, 0, false);
            AddState(ST_FRENZY_START, ANIM_FRENZY_START, ST_FRENZY, true);
            AddState(ST_FRENZY_END, ANIM_FRENZY_END, GameActor.ST_NORMAL, true);
            AddState(ST_WIN, ANIM_WIN, 0, true);
        }
        
        /// <summary>
        /// Instantiates the character model at the given pose with normal animation speed.
        /// </summary>
        protected override void CreateCharacter(Vector3 position, Quaternion rotation) {
            clip = SApplication.Instantiate(MODEL_HIRO, position, rotation);
            m_globalAnimationSpeed = 1f;
        }
        
        /// <summary>
        /// Handles four cases. A request to enable while hit, attacking, defeated or in the end
        /// animation is deferred. A request while already in frenzy extends it. A request from
        /// normal starts it. Disabling ends it and clears the screen.
        /// </summary>
        public void SetInFrenzyMode(bool enable, bool isBonus = false) {
            if ((((enable == true) 
                        && (((m_state != GameActor.ST_NORMAL) 
                            && (m_state != ST_FRENZY)) 
                            && (m_state != ST_FRENZY_START))))) {
                // not now
                m_flagFrenzy = true;
                return;
            }
            if ((enable == true)) {
                if (this.isInFrenzyMode) {
                    // Extending keeps the kind that is running. If a boost end timer is pending,
                    // the boost timers are restarted, otherwise the frenzy ones, both with
                    // playerFrenzyTime.
                    isBonus = (m_events.GetRemainingTime(EV_BOOST_MODE) > 0f);
                    m_events.CancelEvent(isBonus ? EV_BOOST_MODE : EV_FRENZY_MODE, false);
                    m_events.ScheduleEvent(isBonus ? EV_BOOST_MODE : EV_FRENZY_MODE, GameDemo.settings.playerFrenzyTime);
                    m_events.CancelEvent(isBonus ? EV_BOOST_WARNING : EV_FRENZY_WARNING, false);
                    m_events.ScheduleEvent(isBonus ? EV_BOOST_WARNING : EV_FRENZY_WARNING, (GameDemo.settings.playerFrenzyTime - 2000f));
                }
                else {
                    if ((m_currentFriend != null)) {
                        m_currentFriend.ForceToDisappear();
                    }
                    // Gameplay is frozen while the level shows the intro message. Its callback
                    // calls StartFrenzyMode, which sets 0.1, and the intro event restores 1.
                    Time.timeScale = 0f;
                    GotoState(ST_FRENZY_START);
                    m_game.hud.setVisibleButtonPause(false);
                    if (isBonus) {
                        (m_level as LevelEndless).ShowFrenzyMessage(new ClipEffect.CallbackEffect(this.OnIntroMessageBonusFrenzyCompleted));
                    } else {
                        (m_level as LevelEndless).ShowFrenzyMessage(new ClipEffect.CallbackEffect(this.OnIntroMessageFrenzyCompleted));
                        // Only a regular frenzy counts toward the frenzy-mode objective.
                        m_game.level.CheckObjective(DataObjective.REQ_TYPE_FRENZYMODE, 1);
                    }
                }
            }
            else {
                m_factorSpeed = m_bonusSpeed;
                GotoState(ST_FRENZY_END);
                (m_level as LevelEndless).OnFrenzyMode(false);
                m_game.AttachFx(ref m_fxTransitionFrenzy, isBonus ? FX_BOOST_END : FX_FRENZY_END, m_boneSpine, true);
                // Ending frenzy destroys every live non-boss enemy or obstacle that is behind the
                // player or less than frenzyExplotionRatio ahead. It deals damage equal to each
                // one's health. For example, player z 400, ratio 150 and enemy z 500 give 550 >
                // 500, so the enemy is hit. Bullets not fired by the player are queued for
                // deletion.
                for (int i = 0; (i < m_game.actors.Count); i = (i + 1)) {
                    if ((m_game.actors[i].isAwaitingDeletion == false)) {
                        if ((((m_game.actors[i].IsType(GameDemo.TYPE_OBJ_ENEMY | GameDemo.TYPE_OBJ_OBSTACLE) == true) 
                                    && (m_game.actors[i].IsType(GameDemo.TYPE_OBJ_BOSS) == false)))) {
                            if ((m_position.z + PlayerData.frenzyExplotionRatio) > m_game.actors[i].z) {
                                m_game.actors[i].OnHit(this, m_game.actors[i].health);
                            }
                        }
                        else if (m_game.actors[i].IsType(GameDemo.TYPE_OBJ_BULLET)) {
                            if ((((Bullet)(m_game.actors[i])).weaponSource.owner != this)) {
                                m_game.actors[i].isAwaitingDeletion = true;
                            }
                        }
                    }
                }
                AudioManager.instance.StopSound("snd_bighero6_power_mode_loop");
                AudioManager.instance.PlaySound("snd_bighero6_powermode_off", AudioManager.DEFAULT_FADE_TIME);
            }
        }
        
        /// <summary>
        /// Any earlier fire effect is destroyed before a new one is made, so repeated calls do not
        /// stack effects.
        /// </summary>
        public void SetFistsOnFire(bool value) {
            if (value) {
                SApplication.DestroyAndNull(ref m_fxFireHandsLeft);
                m_fxFireHandsLeft = m_game.PlayFx("effects/baymax_fire_fist", m_boneHandLeft.position, default(Quaternion));
                m_fxFireHandsLeft.transform.parent = m_boneHandLeft;
                SApplication.DestroyAndNull(ref m_fxFireHandsRight);
                m_fxFireHandsRight = m_game.PlayFx("effects/baymax_fire_fist", m_boneHandRight.position, default(Quaternion));
                m_fxFireHandsRight.transform.parent = m_boneHandRight;
            }
            else {
                SApplication.DestroyAndNull(ref m_fxFireHandsLeft);
                SApplication.DestroyAndNull(ref m_fxFireHandsRight);
            }
            // The damage bonus applies only with the third level of this upgrade. Turning the fire
            // off resets every weapon to factor 1.
            float factorDamage = ((Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_2) >= 3) ? GameDemo.settings.dataUpgrades[4].bonus[2] : 1f);
            for (int i = 0; (i < m_weapons.Count); i = (i + 1)) {
                m_weapons[i].SetFistsOnFire(value);
                m_weapons[i].SetFactorDamage(value ? factorDamage : 1f);
            }
        }
        
        /// <summary>
        /// The early return prevents attaching a second shield effect. The loop sound starts only
        /// if it is not already playing.
        /// </summary>
        public void SetNonFrenzyShield(bool value) {
            if ((value && (m_fxNonFrenzyShield != null))) {
                return;
            }
            if (value) {
                m_game.AttachFx(ref m_fxNonFrenzyShield, FX_NONFRENZY_SHIELD, m_boneSpine, true);
                if ((AudioManager.instance.IsPlayingSound("snd_bighero6_honey_shield_loop") == false)) {
                    AudioManager.instance.PlaySound("snd_bighero6_honey_shield_loop", AudioManager.DEFAULT_FADE_TIME);
                }
            }
            else {
                SApplication.DestroyAndNull(ref m_fxNonFrenzyShield);
                AudioManager.instance.StopSound("snd_bighero6_honey_shield_loop");
            }
            m_shieldEnabled = value;
        }
        
        /// <summary>
        /// Called from the intro-message callbacks. The game runs at 0.1 speed until the intro
        /// event 250 later restores full speed and sets the frenzy speed.
        /// </summary>
        protected void StartFrenzyMode(float timeFrenzy, bool isBonus = false) {
            AudioManager.instance.PlaySound("snd_bighero6_power_buildup", AudioManager.DEFAULT_FADE_TIME);
            GotoState(ST_FRENZY_START);
            m_shieldEnabled = true;
            m_game.AttachFx(ref m_fxTransitionFrenzy, isBonus ? FX_BOOST_INTRO : FX_FRENZY_INTRO, m_boneSpine, false);
            m_events.ScheduleEvent(isBonus ? EV_BOOST_INTRO : EV_FRENZY_INTRO, 250.0f);
            Time.timeScale = 0.1f;
            (m_level as LevelEndless).OnFrenzyMode(true);
            // The end timer fires after timeFrenzy. The warning comes 2000 before the end, and
            // only for durations over 3000. For example, 10000 gives a warning at 8000.
            m_events.ScheduleEvent(isBonus ? EV_BOOST_MODE : EV_FRENZY_MODE, timeFrenzy);
            if ((timeFrenzy > 3000f)) {
                m_events.ScheduleEvent(isBonus ? EV_BOOST_WARNING : EV_FRENZY_WARNING, (timeFrenzy - 2000f));
            }
        }
        
        /// <summary>
        /// Reads keyboard and touch input each frame. Nothing happens during the appear animation,
        /// and outside the competition steering is only zeroed.
        /// </summary>
        protected override void CheckControls() {
            if ((m_state == GameActor.ST_INIT)) {
                return;
            }
            if ((m_isInCompetition == false)) {
                m_forceSpeedX = 0f;
                return;
            }
            // Steering is frozen during a dash so the dash keeps its direction. A key press sets
            // the direction and tells DashControl the side (true for left). A key release unlocks
            // DashControl and stops steering.
            if ((m_dashActivated == false)) {
                if (Input.GetKeyDown(GameDemo.settings.idKeyMoveLeft)) {
                    m_forceSpeedX = -1f;
                    m_dashControl.Sense(true);
                }
                else {
                    if (Input.GetKeyUp(GameDemo.settings.idKeyMoveLeft)) {
                        m_dashControl.Unlock();
                        m_forceSpeedX = 0f;
                    }
                }
                if (Input.GetKeyDown(GameDemo.settings.idKeyMoveRight)) {
                    m_forceSpeedX = 1f;
                    m_dashControl.Sense(false);
                }
                else {
                    if (Input.GetKeyUp(GameDemo.settings.idKeyMoveRight)) {
                        m_dashControl.Unlock();
                        m_forceSpeedX = 0f;
                    }
                }
                // If a release zeroed the direction while the other key is still held, steering
                // falls back to the held key, preferring left. For example, hold right, press and
                // release left: the release sets 0, then right gives +1.
                if ((m_forceSpeedX == 0f)) {
                    if ((Input.GetKey(GameDemo.settings.idKeyMoveLeft) || Input.GetKey(GameDemo.settings.idKeyMoveRight))) {
                        m_forceSpeedX = (Input.GetKey(GameDemo.settings.idKeyMoveLeft) ? -1 : 1);
                    }
                }
            }
            if ((Input.GetKeyDown(GameDemo.settings.idKeyMoveLeft) || Input.GetKeyDown(GameDemo.settings.idKeyMoveRight))) {
                if ((AudioManager.instance.IsPlayingSound("snd_bighero6_turn") == false)) {
                    AudioManager.instance.PlaySound("snd_bighero6_turn", AudioManager.DEFAULT_FADE_TIME);
                }
            }
            else {
                if ((!Input.GetKey(GameDemo.settings.idKeyMoveLeft) && !Input.GetKey(GameDemo.settings.idKeyMoveRight))) {
                    AudioManager.instance.StopSound("snd_bighero6_turn");
                }
            }
            // Attacks happen only in ST_NORMAL. An active friend gets the press first, and the
            // player's own punch is used only when the friend's OnAttack returns false.
            bool attackHandled = false;
            switch (m_state) {
            case GameActor.ST_NORMAL:
                if ((m_currentFriend == null)) {
                    if ((Input.GetKeyDown(GameDemo.settings.idKeyShoot) 
                                || CheckTouchBoundaries(KeyCode.Space))) {
                        OnAttack();
                        attackHandled = true;
                    }
                }
                else {
                    if ((Input.GetKeyDown(GameDemo.settings.idKeyShoot) 
                                || CheckTouchBoundaries(KeyCode.Space))) {
                        if ((m_currentFriend.OnAttack() == false)) {
                            OnAttack();
                        }
                        attackHandled = true;
                    }
                }
                break;
            }
            // After an attack press, powerup keys are not checked in the same frame.
            if (attackHandled) {
                return;
            }
            // A friend can be activated only with no friend active and outside frenzy. At most one
            // powerup key counts per frame, in this order. If TryActivateFriend returns null,
            // nothing else happens.
            if (((m_currentFriend == null) 
                        && (this.isInFrenzyMode == false))) {
                if (Input.GetKeyDown(GameDemo.settings.idKeyPowerupWasabi)) {
                    m_currentFriend = (m_level as LevelEndless).TryActivateFriend(DataFriend.TYPE_WASABI);
                    if ((m_currentFriend != null)) {
                        m_currentFriend.AttachToBone(m_bonePowerupRight);
                        Gui.GuiHud.instance.ShowPopupPowerup(1, true);
                        GameObject fx = m_game.PlayFx("effects/baymax_wasabi_charge", m_boneSpine.position, default(Quaternion));
                        fx.transform.parent = m_boneSpine;
                    }
                }
                else {
                    if (Input.GetKeyDown(GameDemo.settings.idKeyPowerupFred)) {
                        m_currentFriend = (m_level as LevelEndless).TryActivateFriend(DataFriend.TYPE_FRED);
                        if ((m_currentFriend != null)) {
                            m_currentFriend.AttachToBone(m_bonePowerupRight);
                            Gui.GuiHud.instance.ShowPopupPowerup(2, true);
                            GameObject fx = m_game.PlayFx("effects/baymax_fred_charge", m_boneSpine.position, default(Quaternion));
                            fx.transform.parent = m_boneSpine;
                        }
                    }
                    else {
                        if (Input.GetKeyDown(GameDemo.settings.idKeyPowerupTomago)) {
                            m_currentFriend = (m_level as LevelEndless).TryActivateFriend(DataFriend.TYPE_TOMAGO);
                            if ((m_currentFriend != null)) {
                                m_currentFriend.AttachToBone(m_bonePowerupLeft);
                                Gui.GuiHud.instance.ShowPopupPowerup(3, true);
                                GameObject fx = m_game.PlayFx("effects/baymax_tomago_charge", m_boneSpine.position, default(Quaternion));
                                fx.transform.parent = m_boneSpine;
                            }
                        }
                        else {
                            if (Input.GetKeyDown(GameDemo.settings.idKeyPowerupHoney)) {
                                m_currentFriend = (m_level as LevelEndless).TryActivateFriend(DataFriend.TYPE_LEMON);
                                if ((m_currentFriend != null)) {
                                    m_currentFriend.AttachToBone(m_bonePowerupLeft);
                                    Gui.GuiHud.instance.ShowPopupPowerup(4, true);
                                    GameObject fx = m_game.PlayFx("effects/baymax_honeylemon_charge", m_boneSpine.position, default(Quaternion));
                                    fx.transform.parent = m_boneSpine;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Records the baselines for distance and wind pitch. A pending start flag then launches a
        /// bonus frenzy.
        /// </summary>
        public void OnStartCompetition() {
            m_isInCompetition = true;
            m_startPositionZ = m_position.z;
            m_startSpeedZ = m_speedZ;
            if (initFlagFrenzyMode) {
                initFlagFrenzyMode = false;
                SetInFrenzyMode(true,true);
            }
        }
        
        /// <summary>
        /// Each call halves both speeds, so the player coasts after the run ends.
        /// </summary>
        public override void OnEndCompetition() {
            base.OnEndCompetition();
            if ((m_currentFriend != null)) {
                m_currentFriend.ForceToDisappear();
            }
            m_speedZ *= 0.5f;
            m_speedX *= 0.5f;
        }
        
        /// <summary>
        /// Callbacks from a friend that is not the current one are ignored. The alert effect is
        /// chosen by friend type and parented to the spine.
        /// </summary>
        public void OnFriendActionWarning(FriendPlayer friend) {
            if ((m_currentFriend == friend)) {
                AudioManager.instance.PlaySound("snd_bighero6_power_warning", AudioManager.DEFAULT_FADE_TIME);
                string fxToPlay = "effects/";
                switch (m_currentFriend.GetId()) {
                case DataFriend.TYPE_WASABI:
                    fxToPlay = (fxToPlay + "baymax_wasabi_alert");
                    break;
                case DataFriend.TYPE_FRED:
                    fxToPlay = (fxToPlay + "baymax_fred_alert");
                    break;
                case DataFriend.TYPE_TOMAGO:
                    fxToPlay = (fxToPlay + "baymax_tomago_alert");
                    break;
                case DataFriend.TYPE_LEMON:
                    fxToPlay = (fxToPlay + "baymax_honeylemon_alert");
                    break;
                default:
                    break;
                }
                GameObject fx = m_game.PlayFx(fxToPlay, m_boneSpine.position, default(Quaternion));
                fx.transform.parent = m_boneSpine;
            }
        }
        
        /// <summary>
        /// Same guard as the warning callback. It plays the end effect for the current friend type.
        /// </summary>
        public void OnFriendActionEnd(FriendPlayer friend) {
            if ((m_currentFriend == friend)) {
                string strFx = "effects/";
                switch (m_currentFriend.GetId()) {
                case DataFriend.TYPE_WASABI:
                    strFx = (strFx + "baymax_wasabi_end");
                    break;
                case DataFriend.TYPE_FRED:
                    strFx = (strFx + "baymax_fred_end");
                    break;
                case DataFriend.TYPE_TOMAGO:
                    strFx = (strFx + "baymax_tomago_end");
                    break;
                case DataFriend.TYPE_LEMON:
                    strFx = (strFx + "baymax_honeylemon_end");
                    break;
                default:
                    break;
                }
                GameObject fx = m_game.PlayFx(strFx, m_boneSpine.position, default(Quaternion));
                fx.transform.parent = m_boneSpine;
            }
        }
        
        /// <summary>
        /// Clears the slot only for the matching friend, so a late callback from a dismissed friend
        /// cannot clear a newer one.
        /// </summary>
        public void OnFriendDeactivate(FriendPlayer friend) {
            if ((m_currentFriend == friend)) {
                m_currentFriend = null;
            }
        }
        
        /// <summary>
        /// Called by DashControl. The destination is x ± dashDistance, clamped to the current
        /// limit, and the dash happens only if the travel left exceeds dashMinDistance. For
        /// example, x 0, dashDistance 30 and limitLeft -20 give destination -20 and travel 20,
        /// which dashes when the minimum is 10.
        /// </summary>
        public void OnDashActivated(bool toLeft) {
            if ((m_dashEnabled == false)) {
                return;
            }
            float targetPosition = 0f;
            if ((toLeft == true)) {
                targetPosition = (x - PlayerData.dashDistance);
                if ((targetPosition < m_limitLeft)) {
                    targetPosition = m_limitLeft;
                }
                if (((x - targetPosition) 
                            > PlayerData.dashMinDistance)) {
                    // The limit becomes the dash destination. Update completes the dash when the
                    // target reaches it.
                    m_limitLeft = targetPosition;
                    m_dashActivated = true;
                    SApplication.DestroyAndNull(ref m_fxDash);
                    m_fxDash = SApplication.Instantiate(FX_DASH_LEFT, m_boneFootLeft.position);
                    m_fxDash.transform.parent = m_boneFootLeft;
                }
            }
            else {
                targetPosition = (x + PlayerData.dashDistance);
                if ((targetPosition > m_limitRight)) {
                    targetPosition = m_limitRight;
                }
                if (((targetPosition - x) 
                            > PlayerData.dashMinDistance)) {
                    m_limitRight = targetPosition;
                    m_dashActivated = true;
                    SApplication.DestroyAndNull(ref m_fxDash);
                    m_fxDash = SApplication.Instantiate(FX_DASH_RIGHT, m_boneFootRight.position);
                    m_fxDash.transform.parent = m_boneFootRight;
                }
            }
            // Cooldown starts only after a successful dash. Failed attempts leave m_dashEnabled as
            // it was.
            if ((m_dashActivated == true)) {
                m_factorSpeedDash = PlayerData.dashFactorSpeed;
                m_dashEnabled = false;
                m_events.ScheduleEvent(EV_DASH_COOLDOWN, PlayerData.dashCoolDownTime);
            }
        }
        
        /// <summary>
        /// Restores the limits and normal lateral speed, then re-reads the held keys. The direction
        /// the dash was moving is preferred if its key is still held, then the other key, else no
        /// steering.
        /// </summary>
        public void OnDashCompleted() {
            m_dashActivated = false;
            m_dashControl.Unlock();
            m_limitLeft = m_defaultLimitLeft;
            m_limitRight = m_defaultLimitRight;
            m_factorSpeedDash = 1f;
            if ((m_forceSpeedX > 0f)) {
                if (Input.GetKey(GameDemo.settings.idKeyMoveRight)) {
                    m_forceSpeedX = 1f;
                }
                else {
                    if (Input.GetKey(GameDemo.settings.idKeyMoveLeft)) {
                        m_forceSpeedX = -1f;
                    }
                    else {
                        m_forceSpeedX = 0f;
                    }
                }
            }
            else {
                if (Input.GetKey(GameDemo.settings.idKeyMoveLeft)) {
                    m_forceSpeedX = -1f;
                }
                else {
                    if (Input.GetKey(GameDemo.settings.idKeyMoveRight)) {
                        m_forceSpeedX = 1f;
                    }
                    else {
                        m_forceSpeedX = 0f;
                    }
                }
            }
        }
        
        /// <summary>
        /// Plays the win animation with collisions off. The fallback timer matches the clip length,
        /// and the voice and sound follow about 1.8 s later.
        /// </summary>
        public void OnBossDefeatCompleted() {
            GotoState(ST_WIN);
            // Read after GotoState, so this is the new state's clip length in seconds, converted
            // to milliseconds.
            m_events.ScheduleEvent(EV_HACK_DEFEAT, (m_clip.animation[m_animations[m_state].animation].length * 1000f));
            m_isCollisionEnabled = false;
            m_events.ScheduleEvent(EV_VO_SWEET, 1833.0f);
            m_events.ScheduleEvent(EV_PLAY_SOUND_GOUP, 1800.0f);
        }
        
        /// <summary>
        /// Handles the timers scheduled elsewhere in this class.
        /// </summary>
        public override void OnEvent(int idEvent, params object[] eventParams) {
            switch (idEvent) {
            case EV_ATTACK_RIGHT:
                // Fires 166.6 after OnAttack starts the attack animation. The mount moves to a
                // fixed forward offset and the hand model hides until OnHandReturned restores
                // both.
                m_weapons[WEAPON_RIGHT].Shoot();
                m_weapons[WEAPON_RIGHT].SetMountOffset(new Vector3(8.65f, 2.76f, 24.73f));
                m_fxHandRight.SetActive(false);
                if ((m_fxFireHandsRight != null)) {
                    m_fxFireHandsRight.SetActive(false);
                }
                AudioManager.instance.PlaySound("snd_bighero6_shoot_basic", AudioManager.DEFAULT_FADE_TIME);
                break;
            case EV_ATTACK_LEFT:
                m_weapons[WEAPON_LEFT].Shoot();
                m_weapons[WEAPON_LEFT].SetMountOffset(new Vector3(-8.83f, 2.76f, 24.73f));
                m_fxHandLeft.SetActive(false);
                if ((m_fxFireHandsLeft != null)) {
                    m_fxFireHandsLeft.SetActive(false);
                }
                AudioManager.instance.PlaySound("snd_bighero6_shoot_basic", AudioManager.DEFAULT_FADE_TIME);
                break;
            // The timers end the matching mode, so the boost or frenzy end effect is chosen.
            case EV_FRENZY_MODE:
                this.SetInFrenzyMode(false, false);
                break;
            case EV_BOOST_MODE:
                this.SetInFrenzyMode(false, true);
                break;
            case EV_BOOST_WARNING:
            case EV_FRENZY_WARNING:
                AudioManager.instance.PlaySound("snd_bighero6_power_warning", AudioManager.DEFAULT_FADE_TIME);
                GameObject fx = SApplication.Instantiate((idEvent == EV_BOOST_WARNING) ? FX_BOOST_WARNING : FX_FRENZY_WARNING, 
                            m_boneSpine.position);
                fx.transform.parent = m_boneSpine;
                break;
            // The level is told whether the player survived.
            case EV_WAIT_END:
                m_level.OnEndLevel((m_health > 0));
                break;
            case EV_PLAY_SOUND_GOUP:
                AudioManager.instance.PlaySound("snd_bighero6_die_goup", AudioManager.DEFAULT_FADE_TIME);
                break;
            case EV_DASH_COOLDOWN:
                m_dashEnabled = true;
                break;
            // End of the slowed intro. Full speed returns and the speed factor replaces
            // m_bonusSpeed with the frenzy factor, times the third speed upgrade if unlocked. For
            // example, factor 2 and bonus 1.5 give 3.
            case EV_FRENZY_INTRO:
            case EV_BOOST_INTRO:
                AudioManager.instance.PlaySound("snd_bighero6_energy_burst", AudioManager.DEFAULT_FADE_TIME);
                AudioManager.instance.PlaySound("snd_bighero6_powermode_off", AudioManager.DEFAULT_FADE_TIME);
                AudioManager.instance.PlaySound("vo_bh6_hiro_full_thrust", AudioManager.DEFAULT_FADE_TIME);
                Time.timeScale = 1f;
                m_factorSpeed = (GameDemo.settings.playerFrenzySpeedFactor * ((Stats.instance.GetRegister(Stats.REG_SPEED_UPGRADES) >= 3) ? GameDemo.settings.dataUpgrades[0].bonus[2] : 1f));
                m_game.AttachFx(ref m_fxShield, idEvent == EV_BOOST_INTRO ? FX_BOOST_MODE : FX_SHIELD, m_boneSpine, false);
                if ((AudioManager.instance.IsPlayingSound("snd_bighero6_power_mode_loop") == false)) {
                    AudioManager.instance.PlaySound("snd_bighero6_power_mode_loop", AudioManager.DEFAULT_FADE_TIME);
                }
                break;
            case EV_DISAPPEARS_OBJECTS:
                (m_level as LevelEndless).DisappearAllObjects();
                break;
            case EV_RESTORE_TIMESCALE:
                Time.timeScale = 1f;
                break;
            // Runs the end sequence if the animation end never arrived while still in a defeat or
            // win state.
            case EV_HACK_DEFEAT:
                if (((m_state == ST_DEFEAT) 
                            || (((m_state == ST_DEFEAT_WIN) 
                                || (m_state == ST_WIN))))) {
                    this.OnEndAnimation();
                }
                break;
            // Repeats only while health stays at or below 0.19, so the chain stops by itself after
            // healing.
            case EV_SOUND_WARNING_HEALTH:
                if (((m_health / m_initHealth) <= 0.19f)) {
                    AudioManager.instance.PlaySound("snd_bighero6_player_warning", AudioManager.DEFAULT_FADE_TIME);
                    m_events.ScheduleEvent(EV_SOUND_WARNING_HEALTH, TIME_SOUND_WARNING_HEALTH);
                }
                break;
            case EV_VO_SWEET:
                AudioManager.instance.PlaySound("vo_bh6_baymax_sweet", AudioManager.DEFAULT_FADE_TIME);
                break;
            }
        }
        
        /// <summary>
        /// Both callbacks show the pause button again. They start frenzy with the regular or the
        /// bonus duration.
        /// </summary>
        protected void OnIntroMessageFrenzyCompleted(ClipEffect efx) {
            m_game.hud.setVisibleButtonPause(true);
            StartFrenzyMode(GameDemo.settings.playerFrenzyTime, false);
        }
        
        protected void OnIntroMessageBonusFrenzyCompleted(ClipEffect efx) {
            m_game.hud.setVisibleButtonPause(true);
            StartFrenzyMode(GameDemo.settings.playerFrenzyBonusTime, true);
        }
        
        /// <summary>
        /// Matches the returning weapon to its side, then shows that hand again and resets its
        /// mount offset.
        /// </summary>
        protected void OnHandReturned(Handgun weapon) {
            if ((m_weapons[WEAPON_RIGHT] == weapon)) {
                m_fxHandRight.SetActive(true);
                m_weapons[WEAPON_RIGHT].SetMountOffset(PlayerData.offsetArmRight);
                AudioManager.instance.PlaySound("snd_bighero6_shoot_basic_rearm", AudioManager.DEFAULT_FADE_TIME);
                if ((m_fxFireHandsRight != null)) {
                    m_fxFireHandsRight.SetActive(true);
                }
            }
            else {
                if ((m_weapons[WEAPON_LEFT] == weapon)) {
                    m_fxHandLeft.SetActive(true);
                    m_weapons[WEAPON_LEFT].SetMountOffset(PlayerData.offsetArmLeft);
                    AudioManager.instance.PlaySound("snd_bighero6_shoot_basic_rearm", AudioManager.DEFAULT_FADE_TIME);
                    if ((m_fxFireHandsLeft != null)) {
                        m_fxFireHandsLeft.SetActive(true);
                    }
                }
            }
        }
        
        /// <summary>
        /// The right hand is preferred. If neither weapon is ready, the press does nothing.
        /// </summary>
        protected override void OnAttack() {
            if (m_weapons[WEAPON_RIGHT].IsReady()) {
                m_events.ScheduleEvent(EV_ATTACK_RIGHT, 166.6f);
                GotoState(ST_ATTACK_RIGHT);
            }
            else {
                if (m_weapons[WEAPON_LEFT].IsReady()) {
                    m_events.ScheduleEvent(EV_ATTACK_LEFT, 166.6f);
                    GotoState(ST_ATTACK_LEFT);
                }
            }
        }
        
        /// <summary>
        /// Returns true only when damage was applied. Hits are ignored during the hit reaction,
        /// with collisions off (defeat and win) and outside the competition.
        /// </summary>
        public override bool OnHit(GameActor attacker, float damage) {
            if ((((m_state == 6) 
                        || ((m_isCollisionEnabled == false)) 
                        || ((m_isInCompetition == false))))) {
                return false;
            }
            // A dash dodges bullets only. Collisions with bodies still count.
            if (((m_dashActivated == true) 
                        && ((attacker != null) 
                        && (attacker.IsType(GameDemo.TYPE_OBJ_BULLET) == true)))) {
                return false;
            }
            // While shielded, the attacker is destroyed with damage equal to its health and the
            // player takes nothing.
            if ((m_shieldEnabled == true)) {
                if ((attacker != null)) {
                    attacker.OnHit(this, attacker.health);
                }
                return false;
            }
            // Ramming a non-boss enemy or obstacle destroys it and gives the stronger camera
            // shake. Bullets and bosses give the light shake.
            if ((attacker != null)) {
                if (((attacker.IsType(GameDemo.TYPE_OBJ_ENEMY | GameDemo.TYPE_OBJ_OBSTACLE) == true) 
                            && (attacker.IsType(GameDemo.TYPE_OBJ_BOSS) == false))) {
                    attacker.OnHit(this, attacker.health);
                    (m_level as LevelEndless).DoCameraShake(2);
                }
                else {
                    (m_level as LevelEndless).DoCameraShake(1);
                }
                AudioManager.instance.PlaySound((attacker.IsType(GameDemo.TYPE_OBJ_BULLET)) ? "snd_bighero6_player_hit_bullet" : "snd_bighero6_player_hit", AudioManager.DEFAULT_FADE_TIME);
            }
            // When invulnerable the hit reaction plays but health is untouched.
            if (isInvulnerable) {
                GotoState(6);
                m_game.AttachFx(ref m_fxHit, FX_HIT_PLAYER, m_boneHead, true);
                return false;
            }
            // Damage is scaled by armor. For example, 20 damage with armorFactor 0.8 removes 16.
            SetHealth((m_health - (damage * m_armorFactor)));
            if ((m_health <= 0f)) {
                if ((m_currentFriend != null)) {
                    m_currentFriend.ForceToDisappear();
                }
                AudioManager.instance.PlaySound("snd_bighero6_die", AudioManager.DEFAULT_FADE_TIME);
                m_game.AttachFx(ref m_fxHit, FX_HIT_PLAYER_FINISHER, m_boneHead, true);
                // A new distance record picks the record defeat animation, which gets a later
                // sound and an extra voice line.
                GotoState(m_level.newDistanceRecord ? ST_DEFEAT_WIN : ST_DEFEAT);
                m_events.ScheduleEvent(EV_HACK_DEFEAT, (m_clip.animation[m_animations[m_state].animation].length * 1000f));
                AudioManager.instance.PlaySoundRandomly("vo_bh6_hiro_shouts_baymax", "vo_bh6_baymax_oh_no");
                m_events.ScheduleEvent(EV_PLAY_SOUND_GOUP, (m_state == ST_DEFEAT_WIN) ? 2500f : 1200.0f);
                m_game.AttachFx(ref m_fxWarningHealth, FX_DEFEAT, m_boneSpine, true);
                m_events.ScheduleEvent(EV_DISAPPEARS_OBJECTS, 400.0f);
                // Brief slow motion: 0.2 speed, restored by the event 900 later.
                Time.timeScale = 0.2f;
                m_events.ScheduleEvent(EV_RESTORE_TIMESCALE, 900.0f);
                if ((m_state == ST_DEFEAT_WIN)) {
                    m_events.ScheduleEvent(EV_VO_SWEET, 2400.0f);
                }
                // Desactivamos las colisiones para que el jugador ya no pueda volver a morir
                m_isCollisionEnabled = false;
                m_level.OnEndProgress();
            }
            else {
                // About a 10% chance of the encouragement voice line on a survivable hit.
                if ((SCommon.GetRandom(0, 100) < 10)) {
                    AudioManager.instance.PlaySound("vo_bh6_hiro_steady_big_guy_001", AudioManager.DEFAULT_FADE_TIME);
                }
                m_game.AttachFx(ref m_fxHit, FX_HIT_PLAYER, m_boneHead, true);
                GotoState(6);
            }
            return true;
        }
        
        /// <summary>
        /// Applies a pickup and returns false for unsupported types. Stars feed the level total and
        /// a friend quota indexed by type - 1.
        /// </summary>
        public bool OnItemGrabbed(int type, float value, bool countForBonusCoins = true) {
            bool isValid = true;
            switch (type) {
            case DataItem.ITEM_STAR1:
            case DataItem.ITEM_STAR2:
            case DataItem.ITEM_STAR3:
            case DataItem.ITEM_STAR4:
                AudioManager.instance.PlaySound("snd_bighero6_power_coin", AudioManager.DEFAULT_FADE_TIME);
                m_game.level.totalStars = (m_game.level.totalStars + ((int)(value)));
                (m_level as LevelEndless).AddFriendQuota((type - 1), ((int)(value)));
                break;
            case DataItem.ITEM_SHIELD:
                // Shields count toward the frenzy quota and the excess carries over. For example,
                // quota 5, 4 held and 2 picked give 6, which leaves 1 and starts frenzy. Only one
                // frenzy starts per pickup.
                m_game.level.shields += (int)value;
                if ((m_game.level.shields >= GameDemo.settings.playerFrenzyQuota)) {
                    m_game.level.shields = (m_game.level.shields
                                - (GameDemo.settings.playerFrenzyQuota));
                    SetInFrenzyMode(true);
                }
                AudioManager.instance.PlaySound("snd_bighero6_shield", AudioManager.DEFAULT_FADE_TIME);
                break;
            case DataItem.ITEM_COIN:
                m_coins += ((int)(value));
                m_game.hud.SetPoints(m_coins);
                m_game.level.totalCoins = (m_game.level.totalCoins + ((int)(value)));
                m_game.level.comboCoins = (m_game.level.comboCoins + ((int)(value)));
                // Coins also feed a combo counter that pays playerCoinBonus each time it reaches
                // playerCoinCombo, keeping the remainder. For example, combo 10, counter 9 and 3
                // picked give 12: the bonus is paid and the counter becomes 2.
                if (countForBonusCoins) {
                    m_game.level.countForBonusCoins = (m_game.level.countForBonusCoins + ((int)(value)));
                    if ((m_game.level.countForBonusCoins >= GameDemo.settings.playerCoinCombo)) {
                        m_coins += GameDemo.settings.playerCoinBonus;
                        m_game.hud.SetPoints(m_coins);
                        m_game.level.totalCoins = (m_game.level.totalCoins + GameDemo.settings.playerCoinBonus);
                        m_game.level.countForBonusCoins = (m_game.level.countForBonusCoins 
                                    - GameDemo.settings.playerCoinCombo);
                        m_game.hud.ShowEffectCoinBonus();
                        m_game.AttachFx(ref m_fxCoinBonus, FX_COIN_BONUS, m_boneSpine, true);
                    }
                }
                break;
            default:
                SApplication.Warn(("PlayerBonus::onItemGrabbed() - Item isn\'t supported: \'" 
                                + (type + "\'")));
                isValid = false;
                break;
            }
            return isValid;
        }
        
        /// <summary>
        /// Handles clip ends for states with no automatic next state. Defeat and win stop the wind,
        /// cancel the fallback timer and end the level 500 later. The frenzy end drops the shield.
        /// </summary>
        protected override void OnEndAnimation() {
            switch (m_state) {
            case GameActor.ST_INIT:
                GotoState(GameActor.ST_NORMAL);
                break;
            case ST_DEFEAT_WIN:
            case ST_DEFEAT:
            case ST_WIN:
                AudioManager.instance.StopSound("snd_bighero6_wind_loop");
                m_events.CancelEvent(EV_HACK_DEFEAT, false);
                m_events.ScheduleEvent(EV_WAIT_END, 500.0f);
                break;
            case ST_FRENZY_END:
                SApplication.DestroyAndNull(ref m_fxShield);
                m_shieldEnabled = false;
                break;
            }
        }
        
        /// <summary>
        /// Runs once per frame. It advances z, then steering, tilt, dash completion, distance,
        /// collision bounds, deferred frenzy and pitch, then the weapons, bobbing and the base
        /// update.
        /// </summary>
        public override void Update(float dt) {
            if ((m_pauseAdvance == false)) {
                z = (z + (((m_speedZ * m_factorSpeed) 
                                * dt)));
            }
            if ((m_isInCompetition == true)) {
                bool doComplete = false;
                m_dashControl.Update(dt);
                // The target moves by the input and is clamped to the limits. Pushing past a limit
                // while dashing marks the dash as done.
                float dx = ((((m_speedX * dt) 
                                * m_forceSpeedX) 
                                * m_factorSpeedDash));
                if (((dx > 0f) 
                            && ((m_targetX + dx) > m_limitRight))) {
                    m_targetX = m_limitRight;
                    if ((m_dashActivated == true)) {
                        doComplete = true;
                    }
                }
                else {
                    if (((dx < 0f) 
                                && ((m_targetX + dx) < m_limitLeft))) {
                        m_targetX = m_limitLeft;
                        if ((m_dashActivated == true)) {
                            doComplete = true;
                        }
                    }
                    else {
                        m_targetX = (m_targetX + dx);
                    }
                }
                // x closes a fraction of the gap each frame. For example, speedX 100, gap 10 and
                // dt 0.016 give 100 × 10 × 0.016 × 0.1 = 1.6.
                x = (x + ((((m_speedX * (m_targetX - x)) 
                                    * dt) 
                                    * 0.1f) 
                                    * m_factorSpeedDash));
                // The tilt target leans against the steering direction and is clamped to
                // ±MAX_ROTATION_Z. It snaps to 0 as soon as steering stops.
                float dRotationZ = (((SPEED_ROTATION_Z * dt) 
                            * -m_forceSpeedX) 
                            * m_factorSpeedDash);
                if (((dRotationZ > 0f) 
                            && ((m_targetRotZ + dRotationZ) > MAX_ROTATION_Z))) {
                    m_targetRotZ = MAX_ROTATION_Z;
                }
                else {
                    if (((dRotationZ < 0f) 
                                && ((m_targetRotZ + dRotationZ) < -MAX_ROTATION_Z))) {
                        m_targetRotZ = -MAX_ROTATION_Z;
                    }
                    else {
                        if ((dRotationZ == 0f)) {
                            m_targetRotZ = 0f;
                        }
                        else {
                            m_targetRotZ = (m_targetRotZ + dRotationZ);
                        }
                    }
                }
                // The return to level uses half the easing rate of leaning into a turn.
                float speedFactor = ((m_targetRotZ == 0f) ? 0.05f : 0.1f);
                m_currentRotZ = (m_currentRotZ 
                            + (((SPEED_ROTATION_Z * (m_targetRotZ - m_currentRotZ)) 
                                    * dt) * speedFactor * m_factorSpeedDash));
                m_clip.transform.rotation = GetVirtualRotation(0f, 0f, m_currentRotZ);
                // Completing after the movement step means the restored limits apply from the next
                // frame.
                if (doComplete) {
                    OnDashCompleted();
                }
                m_currentDistance = m_position.z - m_startPositionZ;
                // Rounded to the nearest unit. For example, distance 125 with factor 10 gives 13.
                // Only increases update the HUD, achievements and objectives.
                int newDistance = ((int)(((m_currentDistance 
                                / GameDemo.settings.bonusFactorDistance) 
                                + 0.5f)));
                if ((newDistance > m_currentDistanceMeters)) {
                    m_currentDistanceMeters = newDistance;
                    m_game.hud.SetDistance(m_currentDistanceMeters);
                    m_game.level.CheckAchievement(3, m_currentDistanceMeters);
                    m_game.level.CheckAchievement(8, m_currentDistanceMeters);
                    m_game.level.CheckObjective(DataObjective.REQ_TYPE_DISTANCE, m_currentDistanceMeters);
                    // The boss trigger fires once, at the first milestone at or past
                    // distanceBossFight.
                    if (((m_waitingBoss == true) 
                                && (m_currentDistance >= GameDemo.settings.distanceBossFight))) {
                        (m_level as LevelEndless).OnPlayerReachedTheBoss();
                        m_waitingBoss = false;
                    }
                }
                // The footprint is centred on x. On z it starts a tenth of its depth ahead of the
                // player, unlike the centred rectangle built in the constructor.
                m_boundsBodyDepth.x = (m_position.x - (m_boundsBodyDepth.width * 0.5f));
                m_boundsBodyDepth.y = (m_position.z + (m_boundsBodyDepth.height * 0.1f));
                if (((m_flagFrenzy == true) 
                            && (m_state == GameActor.ST_NORMAL))) {
                    SetInFrenzyMode(true);
                    m_flagFrenzy = false;
                }
                if (((m_audioSource != null) 
                            && (m_oldSpeedForPitch != this.forwardSpeed))) {
                    // Linear map from the start speed (pitch 0.5) to the zone speed limit (pitch
                    // 0.5 + 3.5 = 4, equal to MAX_PITCH). For example, start 10, limit 30 and
                    // current 20 give 10 × 3.5 / 20 + 0.5 = 2.25.
                    m_audioSource.pitch = ((((this.forwardSpeed - m_startSpeedZ) 
                                    * 3.5f) / (GameDemo.settings.dataZones.sectionLimit.speedZ - m_startSpeedZ)) 
                                + INIT_SOUND_PITCH);
                    m_oldSpeedForPitch = this.forwardSpeed;
                }
            }
            else {
                // Outside the competition the tilt decays toward level.
                m_currentRotZ -= (((SPEED_ROTATION_Z * m_currentRotZ) 
                            * dt) * 0.05f);
                m_clip.transform.rotation = GetVirtualRotation(0f, 0f, m_currentRotZ);
            }
            for (int i = (m_weapons.Count - 1); (i >= 0); i = (i - 1)) {
                m_weapons[i].Update(dt);
            }
            // Vertical bobbing follows distance travelled, not time, so it stops while advance is
            // paused.
            m_virtualPosition.y = (m_virtualPosition.y + PlayerData.floatingAmplitude * Mathf.Sin(PlayerData.floatingAngleSpeed * m_position.z));
            base.Update(dt);
        }
        
        /// <summary>
        /// Stops the loops, destroys the owned effects, drops bone references, frees both weapons
        /// and then frees the base actor.
        /// </summary>
        public override void Free() {
            AudioManager.instance.StopSound("snd_bighero6_power_mode_loop");
            AudioManager.instance.StopSound("snd_bighero6_wind_loop");
            SApplication.DestroyAndNull(ref m_fxHit);
            SApplication.DestroyAndNull(ref m_fxTurbineFootLeft);
            SApplication.DestroyAndNull(ref m_fxTurbineFootRight);
            SApplication.DestroyAndNull(ref m_fxHandLeft);
            SApplication.DestroyAndNull(ref m_fxHandRight);
            SApplication.DestroyAndNull(ref m_fxWarningHealth);
            SApplication.DestroyAndNull(ref m_fxFireHandsLeft);
            SApplication.DestroyAndNull(ref m_fxFireHandsRight);
            SApplication.DestroyAndNull(ref m_fxShield);
            SApplication.DestroyAndNull(ref m_fxCoinBonus);
            SApplication.DestroyAndNull(ref m_fxDash);
            SApplication.DestroyAndNull(ref m_fxTransitionFrenzy);
            m_boneHandLeft = null;
            m_boneHandRight = null;
            m_boneFootLeft = null;
            m_boneFootRight = null;
            m_bonePowerupLeft = null;
            m_bonePowerupRight = null;
            m_boneSpine = null;
            m_boneHead = null;
            m_audioSource = null;
            for (int i = (m_weapons.Count - 1); (i >= 0); i = (i - 1)) {
                m_weapons[i].Free();
            }
            m_weapons = null;
            m_currentFriend = null;
            m_dashControl = null;
            base.Free();
        }
    }
}
