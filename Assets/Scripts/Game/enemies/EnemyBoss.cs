/*
 * Drives a boss enemy through two levels of state: m_stateAction holds the fight phase (appear,
 * stand, attacks, defeat), and m_state holds the animation state registered in
 * InitCharacterStates. SetStateAction does the one-time setup of each phase. OnEvent runs its
 * timed steps scheduled through m_events, and Update runs its per-frame motion, so most phases are
 * chains of scheduled events that end by calling SetStateAction again. Three hit zones follow
 * bones every frame; OnHit and OnContinuousHit deal damage only when the struck zone is the
 * highlighted one, and OnHit counts hits to decide when the stand phase ends. Fight level 1
 * alternates weak and strong volleys, while higher levels pick a friend-specific attack from the
 * remaining health.
 */
namespace Game.enemies
{
    using System;
    using System.Collections.Generic;
    using Game;
    using Game.armory;
    using Game.utils;
    using Obnotia.Core;
    using UnityEngine;
    using Obnotia.Utils;

    public class EnemyBoss : EnemyBot
    {
        /// <summary>
        /// Indices of the three hit zones. m_currentTarget holds one of them, or -1 when no zone is
        /// highlighted; SelectNextTarget cycles them in this order and wraps after TOTAL_TARGETS.
        /// </summary>
        protected const int TARGET_CENTER = 0;
        protected const int TARGET_LEFT = 1;
        protected const int TARGET_RIGHT = 2;
        protected const int TOTAL_TARGETS = 3;
        /// <summary>
        /// Phase ids stored in m_stateAction. They change only through SetStateAction, which also
        /// resets m_stateSubAction and runs the phase's entry setup.
        /// </summary>
        protected const int ACTION_INIT = 1;
        protected const int ACTION_APPEAR = 2;
        protected const int ACTION_STAND = 3;
        protected const int ACTION_TRANSITION_ATTACK_STRONG = 4;
        protected const int ACTION_TRANSITION_ATTACK_WEAK = 5;
        protected const int ACTION_TRANSITION_ATTACK_HEALTH = 6;
        protected const int ACTION_ATTACK_STRONG = 7;
        protected const int ACTION_ATTACK_WEAK = 8;
        protected const int ACTION_TRANSITION_DISAPPEAR = 9;
        protected const int ACTION_DISAPPEAR = 10;
        protected const int ACTION_ATTACK_FOR_FRED = 11;
        protected const int ACTION_ATTACK_FOR_LEMMON = 12;
        protected const int ACTION_ATTACK_FOR_WASABI = 13;
        protected const int ACTION_ATTACK_FOR_TOMAGO = 14;
        protected const int ACTION_END_COMPETITION = 15;
        protected const int ACTION_STAND_SHOOT = 16;
        /// <summary>
        /// Event ids passed to m_events.ScheduleEvent and handled in OnEvent; ids it does not
        /// handle go to the base class.
        /// </summary>
        protected const int EV_TARGET_TIME = 100;
        protected const int EV_SHOOT_LEFT = 101;
        protected const int EV_SHOOT_RIGHT = 102;
        protected const int EV_SHOOT_DUAL = 103;
        protected const int EV_CHARGE_COMPLETED = 104;
        protected const int EV_COMPLETE_SHOOT_DUAL = 105;
        protected const int EV_COMPLETE_ATTACK = 106;
        protected const int EV_ANIM_SHOOT_RIGHT = 107;
        protected const int EV_ALERT_DEFEAT = 108;
        protected const int EV_WAIT_INIT = 109;
        protected const int EV_DISAPPEAR_COMPLETE = 110;
        protected const int EV_VO_DEFEATED = 111;
        protected const int EV_SHOOT_BEAM = 113;
        protected const int EV_BEAM_PAUSE_LEFT = 114;
        protected const int EV_BEAM_PAUSE_RIGHT = 115;
        protected const int EV_BEAM_PAUSE_END = 116;
        protected const int EV_WAIT_FRED_SHOOTERS = 117;
        protected const int EV_WAIT_FRED_ATTACK = 118;
        protected const int EV_WAIT_WASABI_SHOOTERS = 119;
        protected const int EV_WAIT_WASABI_ATTACK = 120;
        protected const int EV_WAIT_TOMAGO_SHOOTERS = 121;
        protected const int EV_WAIT_TOMAGO_ATTACK = 122;
        protected const int EV_CONTINUOS_HIT_EFFECT = 123;
        /// <summary>
        /// Animation state ids registered in InitCharacterStates and entered through GotoState;
        /// they are separate from the ACTION_ phase ids.
        /// </summary>
        protected const int ST_SHOOT_LEFT = 100;
        protected const int ST_SHOOT_RIGHT = 101;
        protected const int ST_SHOOT_DUAL = 102;
        protected const int ST_HIT_LEFT = 103;
        protected const int ST_HIT_RIGHT = 104;
        protected const int ST_HIT_CENTER = 105;
        /// <summary>
        /// Effect resource paths for Instantiate and AttachFx. The colour of the shown target
        /// marker is what OnHit and OnContinuousHit compare against to choose a damage factor.
        /// </summary>
        private const string FX_TARGET_RED = "effects/boss_target";
        private const string FX_TARGET_GREEN = "effects/boss_target_green";
        private const string FX_TARGET_ORANGE = "effects/boss_target_orange";
        private const string FX_TARGET_YELLOW = "effects/boss_target_yellow";
        private const string FX_TARGET_LIGHTBLUE = "effects/boss_target_lightblue";
        private const string FX_CHARGE_BULLET = "effects/boss_charge_bullet";
        private const string FX_CHARGE_BEAM = "effects/boss_charge_beam";
        private const string FX_SHOOT_BEAM = "effects/boss_shoot_beam";
        private const string FX_BEAM = "effects/boss_beam";
        private const string FX_HIT = "effects/hit_boss";
        private const string FX_HIT_FAIL = "effects/hit_boss_fail";
        private const string FX_TURBINE_BOSS = "effects/boss_turbine";
        private const string FX_ALERT_DEFEAT = "effects/boss_alert_defeat";
        /// <summary>
        /// Bone paths resolved once in the constructor with FindBone on m_clip. The target bones
        /// anchor the zone rects and markers, the weapon bones serve as muzzle positions, and the
        /// body bone carries the defeat alert.
        /// </summary>
        private const string BONE_TARGET_CENTRAL = "Point_boss_base/Bone_boss_body_01/Bone_boss_body_light_00";
        private const string BONE_BODY = "Point_boss_base/Bone_boss_body_01/Bone_boss_body_02";
        private const string BONE_TARGET_LEFT = "Point_boss_base/Bone_boss_body_01/Bone_boss_body_03/Bone_boss_body_back_r/Bone_boss_rocket_r/Bone_boss_link_r_04/Bone_boss_r_light_04";
        private const string BONE_TARGET_RIGHT = "Point_boss_base/Bone_boss_body_01/Bone_boss_body_03/Bone_boss_body_back_l/Bone_boss_rocket_l/Bone_boss_link_l_04/Bone_boss_l_light_04";
        private const string BONE_TURBINE_RIGHT = "Point_boss_base/Bone_boss_body_01/Bone_boss_body_03/Bone_boss_body_back_l/Bone_boss_rocket_l/Bone_boss_rocket_l_fire";
        private const string BONE_TURBINE_LEFT = "Point_boss_base/Bone_boss_body_01/Bone_boss_body_03/Bone_boss_body_back_r/Bone_boss_rocket_r/Bone_boss_rocket_r_fire";
        private const string BONE_WEAPON_LEFT = "Point_boss_base/Bone_boss_body_01/Bone_boss_body_02/Bone_boss_uparm_l/Bone_boss_arm_l/Bone_boss_link_l_02/Bone_boss_arm_l_light_02";
        private const string BONE_WEAPON_RIGHT = "Point_boss_base/Bone_boss_body_01/Bone_boss_body_02/Bone_boss_uparm_r/Bone_boss_arm_r/Bone_boss_link_r_02/Bone_boss_arm_r_light_02";
        protected Transform m_boneTargetCentral;
        protected Transform m_boneTargetLeft;
        protected Transform m_boneTargetRight;
        protected Transform m_boneWeaponLeft;
        protected Transform m_boneWeaponRight;
        protected Transform m_boneBody;
        /// <summary>
        /// Zone rects copied from BossData. Their width and height are kept, while Update recentres
        /// x on the bone's world x and y on the bone's world z every frame, so they lie in the same
        /// ground plane as boundsBodyDepth.
        /// </summary>
        protected Rect m_boundsTargetCentral;
        protected Rect m_boundsTargetLeft;
        protected Rect m_boundsTargetRight;
        /// <summary>
        /// Marker shown now: one of the five coloured instances below, or null. The damage code
        /// compares it by reference to learn the current phase's colour.
        /// </summary>
        protected GameObject m_fxTarget;
        protected GameObject m_fxTargetRed;
        protected GameObject m_fxTargetGreen;
        protected GameObject m_fxTargetYellow;
        protected GameObject m_fxTargetOrange;
        protected GameObject m_fxTargetLightblue;
        protected GameObject m_fxAlertDefeat;
        protected GameObject m_effectBeam;
        /// <summary>
        /// Step counter inside the friend attacks: 0 retreat, 1 spawn, 2 wait, 3 return, 4 wait.
        /// Every phase change resets it to 0.
        /// </summary>
        protected int m_stateAction;
        protected int m_stateSubAction;
        protected int m_currentTarget;
        /// <summary>
        /// Counters of correct-zone and wrong-zone hits during the stand phases; each goes back to
        /// 0 when its BossData threshold is reached.
        /// </summary>
        protected int m_countTargetsHit;
        protected int m_countWrongTargetsHit;
        protected Weapon m_secondaryWeapon;
        /// <summary>
        /// Vector written to the clip's forward by UpdateViewPoint. Only y and z change there, so x
        /// keeps the value captured on entering ACTION_INIT.
        /// </summary>
        protected Vector3 m_currentViewPoint;
        protected float m_offsetPlayerY;
        protected bool m_lowHealthVOPlayed;
        /// <summary>
        /// One-based copy of the boss index. Level 1 uses the weak and strong volleys; any other
        /// level uses the friend attacks chosen by health.
        /// </summary>
        protected int m_fightLevel;
        /// <summary>
        /// Beam sweep state: the signed yaw speed (0 means paused), the Euler angles applied to the
        /// beam, and the yaw the current sweep started from, from which the 90 degree limit is
        /// measured.
        /// </summary>
        protected float m_currentBeamSpeed;
        protected Vector3 m_currentBeamAngle;
        protected float m_initBeamAngle;
        /// <summary>
        /// Ground-plane rect in which the beam hurts the player. Update moves it every frame.
        /// </summary>
        protected Rect m_boundsCollisionBeam;
        /// <summary>
        /// Yaw spin during the entry. m_rotationSpeed starts at initRotationSpeed and grows each
        /// frame until the yaw reaches 180.
        /// </summary>
        protected Vector3 m_currentRotation;
        protected float m_rotationSpeed;
        /// <summary>
        /// Unit direction and end point of the entry descent that Update performs during
        /// ACTION_APPEAR.
        /// </summary>
        protected Vector3 m_alignedSpeedVector;
        protected Vector3 m_alignedPositionTarget;
        /// <summary>
        /// Time left in a friend-attack phase. It is loaded from that friend's timeAction and
        /// reduced by dt in Update.
        /// </summary>
        protected float m_timeCurrentStateAction;
        protected BossData m_bossData;
        /// <summary>
        /// Offset added to the follow distance while in ST_COLLISION_MIDDLE. A positive value
        /// pushes the boss away from the player; a negative one pulls it closer than its normal
        /// distance.
        /// </summary>
        protected float m_extraFollowPlayerDistance;

        /// <summary>
        /// indexBoss selects both the hazard data passed to the base constructor and m_bossData, so
        /// it must be a valid index into BossData.dataList. All five markers are attached to the
        /// central bone and hidden; SelectTarget later moves one of them to the chosen bone.
        /// Collision stays off until the entry descent ends in OnInitAlignedMoveCompleted.
        /// </summary>
        public EnemyBoss(GameDemo game, PlayerEndless player, float x, float y, float z, int indexBoss) : base(game, player, x, y, z, BossData.dataList[indexBoss].hazardData)
        {
            this.m_typeActor |= GameDemo.TYPE_OBJ_BOSS;
            this.m_bossData = BossData.dataList[indexBoss];
            this.m_boneTargetCentral = SApplication.FindBone(this.m_clip, BONE_TARGET_CENTRAL);
            this.m_boneTargetLeft = SApplication.FindBone(this.m_clip, BONE_TARGET_LEFT);
            this.m_boneTargetRight = SApplication.FindBone(this.m_clip, BONE_TARGET_RIGHT);
            this.m_boneTurbineLeft = SApplication.FindBone(this.m_clip, BONE_TURBINE_LEFT);
            this.m_boneTurbineRight = SApplication.FindBone(this.m_clip, BONE_TURBINE_RIGHT);
            this.m_boneWeaponLeft = SApplication.FindBone(this.m_clip, BONE_WEAPON_LEFT);
            this.m_boneWeaponRight = SApplication.FindBone(this.m_clip, BONE_WEAPON_RIGHT);
            this.m_boneBody = SApplication.FindBone(this.m_clip, BONE_BODY);
            this.m_boundsTargetCentral = this.m_bossData.collisionTargetCenter;
            this.m_boundsTargetLeft = this.m_bossData.collisionTargetLeft;
            this.m_boundsTargetRight = this.m_bossData.collisionTargetRight;
            // Beam rect is 1 unit wide and 3 deep before scaling by bonusFactorDistance. Only its
            // size matters here, because Update sets x and y every frame.
            this.m_boundsCollisionBeam = new Rect(0f, 0f, 1f * GameDemo.settings.bonusFactorDistance, 3f * GameDemo.settings.bonusFactorDistance);
            this.m_stateAction = ACTION_INIT;
            this.m_stateSubAction = 0;
            this.m_currentTarget = -1;
            // Index 0 becomes fight level 1.
            this.m_fightLevel = indexBoss + 1;
            this.m_extraFollowPlayerDistance = 0f;
            this.m_game.AttachFx(ref this.m_fxTargetRed, FX_TARGET_RED, this.m_boneTargetCentral, false);
            this.m_game.AttachFx(ref this.m_fxTargetGreen, FX_TARGET_GREEN, this.m_boneTargetCentral, false);
            this.m_game.AttachFx(ref this.m_fxTargetOrange, FX_TARGET_ORANGE, this.m_boneTargetCentral, false);
            this.m_game.AttachFx(ref this.m_fxTargetYellow, FX_TARGET_YELLOW, this.m_boneTargetCentral, false);
            this.m_game.AttachFx(ref this.m_fxTargetLightblue, FX_TARGET_LIGHTBLUE, this.m_boneTargetCentral, false);
            this.m_fxTargetRed.SetActive(false);
            this.m_fxTargetGreen.SetActive(false);
            this.m_fxTargetOrange.SetActive(false);
            this.m_fxTargetYellow.SetActive(false);
            this.m_fxTargetLightblue.SetActive(false);
            this.m_fxTarget = null;
            this.m_isCollisionEnabled = false;
            this.m_countTargetsHit = 0;
            this.m_countWrongTargetsHit = 0;
            this.m_rotationSpeed = this.m_bossData.initRotationSpeed;
            this.m_offsetPlayerY = 6f * GameDemo.settings.bonusFactorDistance;
            this.m_lowHealthVOPlayed = false;
            this.m_isRangeControlled = false;
            this.m_currentBeamSpeed = 0f;
            // The dual shot in EV_SHOOT_DUAL fires through this second weapon, so the strong
            // attack relies on the data listing at least two weapons. Its clip is hidden because
            // only its bullets are used.
            if (this.m_data.totalWeapons.Count > 1)
            {
                this.m_secondaryWeapon = new Weapon(this.m_game, this.m_player, this, this.m_data.weaponOffset, GameDemo.settings.dataWeapons[this.m_data.totalWeapons[1]], "dummy_object");
                this.m_secondaryWeapon.clip.SetActive(false);
            }
            this.m_game.AttachFx(ref this.m_efxTurbineLeft, FX_TURBINE_BOSS, this.m_boneTurbineLeft, false);
            this.m_game.AttachFx(ref this.m_efxTurbineRight, FX_TURBINE_BOSS, this.m_boneTurbineRight, false);
        }

        /// <summary>
        /// Replaces any current motion with a LinearMove toward the limit farther from the current
        /// x, so the first leg is the longer one. Example: x = 2 with limits -4 and 4 gives
        /// distances 6 and 2, so the boss heads to -4. OnHorizontalMoveCompleted decides what
        /// follows each leg.
        /// </summary>
        public override void SetHorizontalMovement(float limitLeft, float limitRight)
        {
            if (this.m_motion != null)
            {
                this.m_motion.Free();
            }
            this.m_movementLimitLeft = limitLeft;
            this.m_movementLimitRight = limitRight;
            LinearMove move = new LinearMove(base.m_position, this.m_data.speed, false, false, false);
            move.endCallback = new Movement.MotionCallback(this.OnHorizontalMoveCompleted);
            if ((base.m_position.x - this.m_movementLimitLeft) > (this.m_movementLimitRight - base.m_position.x))
            {
                move.GotoPosition(new Vector3(this.m_movementLimitLeft, base.m_position.y, base.m_position.z), 0f);
            }
            else
            {
                move.GotoPosition(new Vector3(this.m_movementLimitRight, base.m_position.y, base.m_position.z), 0f);
            }
            this.m_motion = move;
        }

        /// <summary>
        /// Starts the entry. The boss is not moved by m_motion here: Update steps it along
        /// m_alignedSpeedVector until y drops below the target height. If the boss is already at
        /// the target, the method returns before changing phase or range state.
        /// </summary>
        public override void SetInitAlignedMovement(Vector3 positionTarget)
        {
            // Pending base-class shots are cancelled before the entry begins.
            this.m_events.CancelEvent(EV_NEXT_SHOOT, false);
            if (positionTarget == base.m_position)
            {
                return;
            }
            if (this.m_motion != null)
            {
                this.m_motion.Free();
            }
            base.m_stateRangeCollision = ST_COLLISION_ALIGNING;
            this.m_alignedSpeedVector = (positionTarget - base.m_position).normalized;
            this.m_alignedPositionTarget = positionTarget;
            this.SetStateAction(ACTION_APPEAR);
            AudioManager.instance.PlaySound("snd_bh6_boss_presence", AudioManager.DEFAULT_FADE_TIME);
        }

        /// <summary>
        /// Empty body: calls made on a boss have no effect.
        /// </summary>
        public override void RemoveDisappearing()
        {
        }

        /// <summary>
        /// Empty body: calls made on a boss have no effect.
        /// </summary>
        public override void CancelFollowPlayerAction()
        {
        }

        /// <summary>
        /// Uses the central target bone, converted with GetLinealPosition, as the boss's bounds
        /// position instead of the actor origin.
        /// </summary>
        public override Vector3 GetBoundsPosition()
        {
            return GameActor.GetLinealPosition(this.m_boneTargetCentral.position);
        }

        /// <summary>
        /// Both actors must have collision on. Then an overlap of the actor's depth bounds with any
        /// of the three zones or with the body rect counts as a collision.
        /// </summary>
        public override bool HitTestBaseCollision(GameActor actor)
        {
            if (this.m_isCollisionEnabled && actor.isCollisionEnabled)
            {
                if (this.m_boundsTargetCentral.Overlaps(actor.boundsBodyDepth))
                {
                    return true;
                }
                if (this.m_boundsTargetLeft.Overlaps(actor.boundsBodyDepth))
                {
                    return true;
                }
                if (this.m_boundsTargetRight.Overlaps(actor.boundsBodyDepth))
                {
                    return true;
                }
                if (this.m_boundsBodyDepth.Overlaps(actor.boundsBodyDepth))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shoot and hit clips name ST_NORMAL as their third argument, while the stand clips pass
        /// 0. ST_HIT_LEFT uses the clip suffixed _hitright and ST_HIT_RIGHT the one suffixed
        /// _hitleft.
        /// </summary>
        protected override void InitCharacterStates()
        {
            base.AddState(GameActor.ST_NORMAL, this.m_data.animBase + "_stand", 0, false);
            base.AddState(ST_SHOOT_LEFT, this.m_data.animBase + "_shootleft", GameActor.ST_NORMAL, false);
            base.AddState(ST_SHOOT_RIGHT, this.m_data.animBase + "_shootright", GameActor.ST_NORMAL, false);
            base.AddState(ST_SHOOT_DUAL, this.m_data.animBase + "_shootdual", GameActor.ST_NORMAL, false);
            base.AddState(ST_STAND_BACK, this.m_data.animBase + "_stand", 0, false);
            base.AddState(ST_HIT_LEFT, this.m_data.animBase + "_hitright", GameActor.ST_NORMAL, false);
            base.AddState(ST_HIT_RIGHT, this.m_data.animBase + "_hitleft", GameActor.ST_NORMAL, false);
            base.AddState(ST_HIT_CENTER, this.m_data.animBase + "_hitfront", GameActor.ST_NORMAL, false);
        }

        /// <summary>
        /// The shot sound plays only when the base class accepts the state change, so a refused
        /// transition stays silent. The result is passed back unchanged.
        /// </summary>
        protected override bool GotoState(int state)
        {
            if (base.GotoState(state))
            {
                switch (this.m_state)
                {
                    case ST_SHOOT_LEFT:
                    case ST_SHOOT_RIGHT:
                    case ST_SHOOT_DUAL:
                        AudioManager.instance.PlaySound("snd_bh6_boss_shoot_normal", AudioManager.DEFAULT_FADE_TIME);
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Out-of-range values are ignored. m_currentTarget is set before the colour lookup, so in
        /// a phase with no marker colour the zone changes while nothing is shown. The old marker is
        /// hidden only if it differs from the new one. The new marker is moved to the zone's bone
        /// and parented to it, so it follows the animation.
        /// </summary>
        protected void SelectTarget(int target)
        {
            if ((target >= 0) && (target < TOTAL_TARGETS))
            {
                this.m_currentTarget = target;
                GameObject specificFxTarget = this.GetSpecificFxTarget();
                if (specificFxTarget != null)
                {
                    if ((this.m_fxTarget != null) && (this.m_fxTarget != specificFxTarget))
                    {
                        this.m_fxTarget.SetActive(false);
                    }
                    this.m_fxTarget = specificFxTarget;
                    if (!this.m_fxTarget.activeSelf)
                    {
                        this.m_fxTarget.SetActive(true);
                    }
                    Transform boneTarget = this.m_boneTargetCentral;
                    switch (this.m_currentTarget)
                    {
                        case TARGET_CENTER:
                            boneTarget = this.m_boneTargetCentral;
                            break;

                        case TARGET_LEFT:
                            boneTarget = this.m_boneTargetLeft;
                            break;

                        case TARGET_RIGHT:
                            boneTarget = this.m_boneTargetRight;
                            break;
                    }
                    this.m_fxTarget.transform.position = boneTarget.position;
                    this.m_fxTarget.transform.parent = boneTarget;
                }
            }
        }

        /// <summary>
        /// Advances the highlighted zone from 0 to 1 to 2 and back to 0; from -1 it starts at the
        /// centre. In ACTION_ATTACK_FOR_LEMMON and ACTION_ATTACK_WEAK the centre is skipped by one
        /// recursive call, which always lands on the left zone. Example: right is current, it wraps
        /// to centre, the weak attack skips it, and left is selected.
        /// </summary>
        protected void SelectNextTarget(bool isRecursive = false)
        {
            if (this.m_currentTarget + 1 >= TOTAL_TARGETS)
            {
                this.m_currentTarget = TARGET_CENTER;
            }
            else
            {
                this.m_currentTarget++;
            }
            if (this.m_currentTarget == TARGET_CENTER)
            {
                if ((this.m_stateAction == ACTION_ATTACK_FOR_LEMMON) || (this.m_stateAction == ACTION_ATTACK_WEAK))
                {
                    this.SelectNextTarget(isRecursive);
                    return;
                }
            }
            this.SelectTarget(this.m_currentTarget);
            // With isRecursive the EV_TARGET_TIME timer restarts for intervalTarget. OnEvent calls
            // back here with true, which keeps the zones rotating until CancelTarget runs or the
            // marker is hidden.
            if (isRecursive)
            {
                this.m_events.CancelEvent(EV_TARGET_TIME, false);
                this.m_events.ScheduleEvent(EV_TARGET_TIME, this.m_bossData.intervalTarget, new object[0]);
            }
        }

        /// <summary>
        /// Does nothing when no marker is shown, and m_currentTarget then keeps its value.
        /// Otherwise it clears the zone, hides the marker and stops the rotation timer.
        /// </summary>
        protected void CancelTarget()
        {
            if (this.m_fxTarget != null)
            {
                this.m_currentTarget = -1;
                this.m_fxTarget.SetActive(false);
                this.m_fxTarget = null;
                this.m_events.CancelEvent(EV_TARGET_TIME, false);
            }
        }

        /// <summary>
        /// Maps the phase to a marker colour: red for the stand and volley phases, one colour for
        /// each friend attack, and null for every other phase, in which case SelectTarget shows
        /// nothing.
        /// </summary>
        private GameObject GetSpecificFxTarget()
        {
            GameObject fxTarget = null;
            switch (this.m_stateAction)
            {
                case ACTION_STAND:
                case ACTION_ATTACK_STRONG:
                case ACTION_ATTACK_WEAK:
                case ACTION_STAND_SHOOT:
                    fxTarget = this.m_fxTargetRed;
                    break;

                case ACTION_ATTACK_FOR_FRED:
                    fxTarget = this.m_fxTargetYellow;
                    break;

                case ACTION_ATTACK_FOR_LEMMON:
                    fxTarget = this.m_fxTargetGreen;
                    break;

                case ACTION_ATTACK_FOR_WASABI:
                    fxTarget = this.m_fxTargetLightblue;
                    break;

                case ACTION_ATTACK_FOR_TOMAGO:
                    fxTarget = this.m_fxTargetOrange;
                    break;
            }
            return fxTarget;
        }

        /// <summary>
        /// Entry point for every phase change. Setting the current phase again is a no-op, so entry
        /// effects never repeat. previousAction tells the transitions whether a patrol motion
        /// exists that must be stopped.
        /// </summary>
        protected void SetStateAction(int action)
        {
            if (this.m_stateAction != action)
            {
                int previousAction = this.m_stateAction;
                this.m_stateAction = action;
                this.m_stateSubAction = 0;
                switch (this.m_stateAction)
                {
                    case ACTION_INIT:
                        // Captures the clip's current facing as the starting value that
                        // UpdateViewPoint then eases.
                        this.m_currentViewPoint = this.m_clip.transform.forward;
                        break;

                    case ACTION_APPEAR:
                    case ACTION_TRANSITION_DISAPPEAR:
                    case ACTION_DISAPPEAR:
                    case ACTION_END_COMPETITION:
                        break;
 
                    // Stand phases patrol between the movement limits. When no valid range was set
                    // (right not greater than left), a range of displacementHorizontal centred on
                    // the current x is used; for example, x = 10 with displacement 6 gives 7 to
                    // 13.
                    case ACTION_STAND:
                    case ACTION_STAND_SHOOT:
                        {
                            if (this.m_movementLimitRight > this.m_movementLimitLeft)
                            {
                                this.SetHorizontalMovement(this.m_movementLimitLeft, this.m_movementLimitRight);
                            }
                            else
                            {
                                this.SetHorizontalMovement(base.m_position.x - (this.m_bossData.displacementHorizontal * 0.5f), base.m_position.x + (this.m_bossData.displacementHorizontal * 0.5f));
                            }
                            // A remaining time of zero is read as no rotation pending, so a
                            // running timer is not restarted. The animation returns to stand
                            // unless a hit reaction is still playing; otherwise the reaction would
                            // be cut short.
                            if (this.m_events.GetRemainingTime(EV_TARGET_TIME) == 0f)
                            {
                                this.SelectNextTarget(true);
                            }
                            if (((this.m_state != ST_HIT_CENTER) && (this.m_state != ST_HIT_LEFT)) && (this.m_state != ST_HIT_RIGHT))
                            {
                                this.GotoState(GameActor.ST_NORMAL);
                            }
                            break;
                        }
                    case ACTION_TRANSITION_ATTACK_STRONG:
                    case ACTION_TRANSITION_ATTACK_WEAK:
                    case ACTION_TRANSITION_ATTACK_HEALTH:
                        {
                            // Transitions first remove the marker. Coming from a stand phase, all
                            // events (shots, the target timer) are cancelled and the patrol is
                            // replaced by a move to the midpoint of the limits, which ends in
                            // OnCenterPosition. From any other phase, OnCenterPosition runs at
                            // once with a null motion.
                            this.CancelTarget();
                            if ((previousAction == ACTION_STAND) || (previousAction == ACTION_STAND_SHOOT))
                            {
                                this.m_events.CancelAllEvents();
                                this.m_motion.Free();
                                this.m_motion = new LinearMove(base.m_position, this.m_data.speed, false, false, false);
                                this.m_motion.endCallback = new Movement.MotionCallback(this.OnCenterPosition);
                                ((LinearMove)this.m_motion).GotoPosition(new Vector3((this.m_movementLimitRight + this.m_movementLimitLeft) * 0.5f, base.m_position.y, base.m_position.z), 0f);
                            }
                            else
                            {
                                this.OnCenterPosition(null);
                            }
                            break;
                        }
                    // Strong attack: charge effects are parented to both weapon bones, then
                    // EV_CHARGE_COMPLETED starts the dual shot after dualChargeTime.
                    case ACTION_ATTACK_STRONG:
                        {
                            GameObject chargeFx = SApplication.Instantiate(FX_CHARGE_BULLET, this.m_boneWeaponRight.position);
                            chargeFx.transform.parent = this.m_boneWeaponRight;
                            chargeFx = SApplication.Instantiate(FX_CHARGE_BULLET, this.m_boneWeaponLeft.position);
                            chargeFx.transform.parent = this.m_boneWeaponLeft;
                            this.m_events.ScheduleEvent(EV_CHARGE_COMPLETED, this.m_bossData.dualChargeTime, new object[0]);
                            break;
                        }
                    // Weak volley: picks a side zone, plays the left shot animation and fires 50
                    // ms later. OnEvent then chains the right shot and the end of the volley.
                    case ACTION_ATTACK_WEAK:
                        this.SelectNextTarget(true);
                        this.GotoState(ST_SHOOT_LEFT);
                        this.m_events.ScheduleEvent(EV_SHOOT_LEFT, 50f, new object[0]);
                        break;

                    case ACTION_ATTACK_FOR_FRED:
                    case ACTION_ATTACK_FOR_LEMMON:
                    case ACTION_ATTACK_FOR_WASABI:
                    case ACTION_ATTACK_FOR_TOMAGO:
                        break;
                }
                // Friend-attack setup runs after the switch. The Fred, Wasabi and Tomago phases
                // load their duration from the friend data and highlight the centre zone, and
                // Update then runs their movement cycle.
                if (this.m_stateAction == ACTION_ATTACK_FOR_FRED)
                {
                    SApplication.Warn("ACTION_ATTACK_FOR_FRED");
                    this.m_timeCurrentStateAction = GameDemo.settings.GetDataFriend(DataFriend.TYPE_FRED).timeAction;
                    this.m_extraFollowPlayerDistance = 0f;
                    this.SelectTarget(TARGET_CENTER);
                }
                else if (this.m_stateAction == ACTION_ATTACK_FOR_LEMMON)
                {
                    // Charges the beam at the central bone and fires it 3000 ms later through
                    // EV_SHOOT_BEAM. SelectNextTarget skips the centre in this phase, so the green
                    // marker rotates between the side zones while the beam sweeps.
                    SApplication.Warn("ACTION_ATTACK_FOR_LEMMON");
                    GameObject chargeBeamFx = SApplication.Instantiate(FX_CHARGE_BEAM, this.m_boneTargetCentral.position);
                    chargeBeamFx.transform.parent = this.m_boneTargetCentral;
                    this.m_events.ScheduleEvent(EV_SHOOT_BEAM, 3000f, new object[0]);
                    AudioManager.instance.PlaySound("snd_bh6_boss_laser_buildup", AudioManager.DEFAULT_FADE_TIME);
                    this.SelectNextTarget(true);
                }
                else if (this.m_stateAction == ACTION_ATTACK_FOR_WASABI)
                {
                    SApplication.Warn("ACTION_ATTACK_FOR_WASABI");
                    this.m_timeCurrentStateAction = GameDemo.settings.GetDataFriend(DataFriend.TYPE_WASABI).timeAction;
                    this.SelectTarget(TARGET_CENTER);
                }
                else if (this.m_stateAction == ACTION_ATTACK_FOR_TOMAGO)
                {
                    SApplication.Warn("ACTION_ATTACK_FOR_TOMAGO");
                    this.m_timeCurrentStateAction = GameDemo.settings.GetDataFriend(DataFriend.TYPE_TOMAGO).timeAction;
                    this.SelectTarget(TARGET_CENTER);
                }
            }
        }

        /// <summary>
        /// Spawns a hit effect on the struck zone's bone: the normal effect when that zone is
        /// highlighted, the fail effect otherwise. Values outside 0 to 2 spawn nothing. The effect
        /// reference is local, so the boss keeps no handle to it.
        /// </summary>
        protected void PlayHitEffect(int target)
        {
            Transform parent = null;
            switch (target)
            {
                case TARGET_CENTER:
                    parent = this.m_boneTargetCentral;
                    break;

                case TARGET_LEFT:
                    parent = this.m_boneTargetLeft;
                    break;

                case TARGET_RIGHT:
                    parent = this.m_boneTargetRight;
                    break;
            }
            if (parent != null)
            {
                GameObject hitFx = null;
                this.m_game.AttachFx(ref hitFx, (target == this.m_currentTarget) ? FX_HIT : FX_HIT_FAIL, parent, false);
            }
        }

        /// <summary>
        /// Spawns up to PAGE_COLUMNS seed enemies at depth pz and at the player's height, each in a
        /// different column, because columns are drawn from a pool that shrinks with every pick.
        /// The column draw GetRandom(0, Count) indexes the list, which implies an exclusive upper
        /// bound, so the item bonus 1 + GetRandom(0, 4) ranges from 1 to 4.
        /// </summary>
        protected void AddRowEnemies(DataHazard data, int amount, float pz)
        {
            if (amount > ObjectsGenerator.PAGE_COLUMNS)
            {
                amount = ObjectsGenerator.PAGE_COLUMNS;
            }
            List<int> freeColumns = new List<int>();
            for (int i = 0; i < ObjectsGenerator.PAGE_COLUMNS; i++)
            {
                freeColumns.Add(i);
            }
            SeedEnemyBot seedEnemyBot = null;
            int column = 0;
            int index = 0;
            for (int j = 0; j < amount; j++)
            {
                index = SCommon.GetRandom(0, freeColumns.Count);
                column = freeColumns[index];
                freeColumns.RemoveAt(index);
                // Column x is INIT_COLUMN plus OFFSET_COLUMN per column index. The seed records
                // its column, and only its instantiated actor is added to the game.
                seedEnemyBot = new SeedEnemyBot(this.m_game, this.m_player, ObjectsGenerator.INIT_COLUMN + (ObjectsGenerator.OFFSET_COLUMN * column), this.m_player.y, pz, data);
                seedEnemyBot.SetColumn(column);
                seedEnemyBot.SetItemBonus(1 + SCommon.GetRandom(0, 4));
                this.m_game.AddActor(seedEnemyBot.Instantiate());
            }
        }

        /// <summary>
        /// Same distinct-column draw as AddRowEnemies, but it spawns SeedEnemy hazards, which are
        /// not given a column.
        /// </summary>
        protected void AddRowHazards(DataHazard data, int amount, float pz)
        {
            if (amount > ObjectsGenerator.PAGE_COLUMNS)
            {
                amount = ObjectsGenerator.PAGE_COLUMNS;
            }
            List<int> freeColumns = new List<int>();
            for (int i = 0; i < ObjectsGenerator.PAGE_COLUMNS; i++)
            {
                freeColumns.Add(i);
            }
            SeedEnemy seedEnemy = null;

            int column = 0;
            int index = 0;
            for (int j = 0; j < amount; j++)
            {
                index = SCommon.GetRandom(0, freeColumns.Count);
                column = freeColumns[index];
                freeColumns.RemoveAt(index);
                seedEnemy = new SeedEnemy(this.m_game, this.m_player, ObjectsGenerator.INIT_COLUMN + (ObjectsGenerator.OFFSET_COLUMN * column), this.m_player.y, pz, data);
                seedEnemy.SetItemBonus(1 + SCommon.GetRandom(0, 4));
                this.m_game.AddActor(seedEnemy.Instantiate());
            }
        }

        /// <summary>
        /// Runs the timed steps of each phase. The weak volley chains EV_SHOOT_LEFT, then after
        /// nextShootTime EV_ANIM_SHOOT_RIGHT, after 50 ms EV_SHOOT_RIGHT, and after nextShootTime
        /// EV_COMPLETE_ATTACK. The strong attack chains EV_CHARGE_COMPLETED, after 50 ms
        /// EV_SHOOT_DUAL, and after dualShootTime EV_COMPLETE_SHOOT_DUAL, which starts a weak
        /// volley. The beam starts with EV_SHOOT_BEAM, and Update schedules its later pauses.
        /// </summary>
        public override void OnEvent(int idEvent, params object[] eventParams)
        {
            Vector3 direction;
            Bullet bullet;
            GameObject shootBeamFx;
            switch (idEvent)
            {
                // The rotation continues only while a marker is visible; otherwise the event is
                // dropped and no new timer is scheduled, which ends the chain.
                case EV_TARGET_TIME:
                    if ((this.m_fxTarget != null) && this.m_fxTarget.activeSelf)
                    {
                        this.SelectNextTarget(true);
                        return;
                    }
                    break;

                case EV_SHOOT_LEFT:
                    // Moves the main weapon to the left muzzle bone, with the height converted
                    // through GetLinealY, before ShootToPlayer.
                    this.m_weapon.SetPosition(this.m_boneWeaponLeft.position.x, base.GetLinealY(this.m_boneWeaponLeft.position.y), this.m_boneWeaponLeft.position.z);
                    this.ShootToPlayer();
                    this.m_events.ScheduleEvent(EV_ANIM_SHOOT_RIGHT, this.m_bossData.nextShootTime, new object[0]);
                    return;
                case EV_ANIM_SHOOT_RIGHT:
                    this.GotoState(ST_SHOOT_RIGHT);
                    this.m_events.ScheduleEvent(EV_SHOOT_RIGHT, 50f, new object[0]);
                    return;

                case EV_SHOOT_RIGHT:
                    this.m_weapon.SetPosition(this.m_boneWeaponRight.position.x, base.GetLinealY(this.m_boneWeaponRight.position.y), this.m_boneWeaponRight.position.z);
                    this.ShootToPlayer();
                    this.m_events.ScheduleEvent(EV_COMPLETE_ATTACK, this.m_bossData.nextShootTime, new object[0]);
                    return;

                // In ACTION_STAND_SHOOT the patrol resumes from the current point toward the
                // farther limit, and OnHorizontalMoveCompleted fires again when that leg ends. In
                // other phases the volley ends by returning to ACTION_STAND.
                case EV_COMPLETE_ATTACK:
                    if (this.m_stateAction == ACTION_STAND_SHOOT)
                    {
                        this.m_motion.ResetInitPosition(base.m_position);
                        if ((base.m_position.x - this.m_movementLimitLeft) > (this.m_movementLimitRight - base.m_position.x))
                        {
                            ((LinearMove)this.m_motion).GotoPosition(new Vector3(this.m_movementLimitLeft, this.m_motion.y, this.m_motion.z), 0f);
                        }
                        else
                        {
                            ((LinearMove)this.m_motion).GotoPosition(new Vector3(this.m_movementLimitRight, this.m_motion.y, this.m_motion.z), 0f);
                        }
                    }
                    else
                    {
                        this.SetStateAction(ACTION_STAND);
                    }
                    return;

                case EV_CHARGE_COMPLETED:
                    this.GotoState(ST_SHOOT_DUAL);
                    this.m_events.ScheduleEvent(EV_SHOOT_DUAL, 50f, new object[0]);
                    return;

                case EV_SHOOT_DUAL:
                    // Two bullets, from the left muzzle and then the right, aimed along the
                    // boss-to-player vector with x set to zero, so each travels straight ahead in
                    // its own lane instead of converging on the player. Each bullet targets only
                    // the player type.
                    this.m_secondaryWeapon.SetPosition(this.m_boneWeaponLeft.position.x, base.GetLinealY(this.m_boneWeaponLeft.position.y), this.m_boneWeaponLeft.position.z);
                    direction = base.m_player.position - this.m_position;
                    direction.x = 0f;
                    bullet = this.m_secondaryWeapon.ShootDirection(direction, 0f);
                    bullet.SetTargetsId(GameDemo.TYPE_OBJ_PLAYER);
                    this.m_secondaryWeapon.SetPosition(this.m_boneWeaponRight.position.x, base.GetLinealY(this.m_boneWeaponRight.position.y), this.m_boneWeaponRight.position.z);
                    direction = base.m_player.position - this.m_position;
                    direction.x = 0f;
                    bullet = this.m_secondaryWeapon.ShootDirection(direction, 0f);
                    bullet.SetTargetsId(GameDemo.TYPE_OBJ_PLAYER);
                    this.m_events.ScheduleEvent(EV_COMPLETE_SHOOT_DUAL, this.m_bossData.dualShootTime, new object[0]);
                    return;

                case EV_COMPLETE_SHOOT_DUAL:
                    this.SetStateAction(ACTION_ATTACK_WEAK);
                    return;

                // Runs 3000 ms after defeat, and the boss leaves the collision range. Level 1
                // flies upward in ACTION_DISAPPEAR and is removed 4000 ms later. Other levels drop
                // their effects, switch to the _defeat clip and are removed when it finishes, its
                // length converted from seconds to milliseconds.
                case EV_ALERT_DEFEAT:
                    base.m_stateRangeCollision = ST_COLLISION_OUT;
                    if (this.m_fightLevel == 1)
                    {
                        this.SetStateAction(ACTION_DISAPPEAR);
                        this.m_events.ScheduleEvent(EV_DISAPPEAR_COMPLETE, 4000f, new object[0]);
                    }
                    else
                    {
                        SApplication.DestroyAndNull(ref this.m_efxTurbineLeft);
                        SApplication.DestroyAndNull(ref this.m_efxTurbineRight);
                        SApplication.DestroyAndNull(ref this.m_fxAlertDefeat);
                        SApplication.DestroyAndNull(ref this.m_fxTargetRed);
                        SApplication.DestroyAndNull(ref this.m_fxTargetGreen);
                        SApplication.DestroyAndNull(ref this.m_fxTargetOrange);
                        SApplication.DestroyAndNull(ref this.m_fxTargetYellow);
                        SApplication.DestroyAndNull(ref this.m_fxTargetLightblue);
                        AudioManager.instance.PlaySound("snd_bighero6_enemy_defeat", AudioManager.DEFAULT_FADE_TIME);
                        base.SetActorClip(base.m_skinPath + "_defeat");
                        // ST_DESTROYED is registered here because InitCharacterStates has no entry
                        // for it. GotoState must come after the registration so that m_state
                        // indexes the new clip in m_animations on the next line.
                        base.AddState(GameActor.ST_DESTROYED, this.m_data.animBase + "_defeat", 0, false);
                        this.GotoState(GameActor.ST_DESTROYED);
                        this.m_events.ScheduleEvent(EV_DISAPPEAR_COMPLETE, this.m_clip.animation[this.m_animations[this.m_state].animation].length * 1000f, new object[0]);
                    }
                    return;

                case EV_WAIT_INIT:
                    this.SetStateAction(ACTION_INIT);
                    return;

                // Final step of both defeat paths: the level is notified and the actor is flagged
                // for deletion.
                case EV_DISAPPEAR_COMPLETE:
                    base.m_game.level.OnBossDefeatedCompleted();
                    this.isAwaitingDeletion = true;
                    return;

                case EV_VO_DEFEATED:
                    AudioManager.instance.PlaySoundRandomly(new string[] { "vo_bh6_honeylemon_amazing", "vo_bh6_fred_howcool", "vo_bh6_hiro_yes", "vo_bighero6_minigame_miss2" });
                    return;

                // Swaps the buildup sound for the sustain sound and spawns the muzzle effect and
                // the beam, with the beam rotated to Euler (-15, 45, 0) and parented to the
                // central bone. The first sweep starts after beamLeftPause.
                case EV_SHOOT_BEAM:
                    AudioManager.instance.StopSound("snd_bh6_boss_laser_buildup");
                    shootBeamFx = SApplication.Instantiate(FX_SHOOT_BEAM, this.m_boneTargetCentral.position);
                    shootBeamFx.transform.parent = this.m_boneTargetCentral;
                    this.m_effectBeam = SApplication.Instantiate(FX_BEAM, this.m_boneTargetCentral.position);
                    this.m_effectBeam.transform.rotation = Quaternion.Euler(new Vector3(-15f, 45f, 0f));
                    this.m_effectBeam.transform.parent = this.m_boneTargetCentral;
                    this.m_events.ScheduleEvent(EV_BEAM_PAUSE_LEFT, this.m_bossData.beamLeftPause, new object[0]);
                    AudioManager.instance.PlaySound("snd_bh6_boss_laser_sustain", AudioManager.DEFAULT_FADE_TIME);
                    return;

                // Starts the first sweep. The current yaw is recorded and a negative speed turns
                // the beam until Update finds it 90 degrees from the start, then schedules
                // EV_BEAM_PAUSE_RIGHT after beamRightPause. Example: starting at 45, the beam
                // stops at -45.
                case EV_BEAM_PAUSE_LEFT:
                    this.m_currentBeamAngle = this.m_effectBeam.transform.rotation.eulerAngles;
                    this.m_initBeamAngle = this.m_currentBeamAngle.y;
                    this.m_currentBeamSpeed = -this.m_bossData.beamSpeed;
                    return;

                // Second sweep, in the positive direction. eulerAngles reports -45 as 315, so the
                // sweep starts at 315 and ends at 405, the same heading as the original 45. Update
                // then schedules EV_BEAM_PAUSE_END.
                case EV_BEAM_PAUSE_RIGHT:
                    this.m_currentBeamAngle = this.m_effectBeam.transform.rotation.eulerAngles;
                    this.m_initBeamAngle = this.m_currentBeamAngle.y;
                    this.m_currentBeamSpeed = this.m_bossData.beamSpeed;
                    return;

                // Ends the beam attack and moves the boss on to the shooting patrol.
                case EV_BEAM_PAUSE_END:
                    AudioManager.instance.StopSound("snd_bh6_boss_laser_sustain");
                    SApplication.DestroyAndNull(ref this.m_effectBeam);
                    this.SetStateAction(ACTION_STAND_SHOOT);
                    return;

                // Shooter waits advance the friend-attack cycle from step 2 to step 3, the return
                // toward the player. Attack waits reset it to 0, so Update starts a new retreat.
                case EV_WAIT_FRED_SHOOTERS:
                case EV_WAIT_WASABI_SHOOTERS:
                case EV_WAIT_TOMAGO_SHOOTERS:
                    this.m_stateSubAction++;
                    return;

                case EV_WAIT_FRED_ATTACK:
                case EV_WAIT_WASABI_ATTACK:
                case EV_WAIT_TOMAGO_ATTACK:
                    this.m_stateSubAction = 0;
                    return;

                default:
                    base.OnEvent(idEvent, eventParams);
                    break;
            }
        }

        /// <summary>
        /// Stops everything the boss has in progress when the competition ends. A boss still alive
        /// drops its marker and enters ACTION_END_COMPETITION, in which Update only eases a
        /// negative follow offset back to 0.
        /// </summary>
        public override void OnEndCompetition()
        {
            base.OnEndCompetition();
            this.m_events.CancelAllEvents();
            if (this.m_motion != null)
            {
                this.m_motion.SetAwaitingToDelete(true);
            }
            if (this.m_effectBeam != null)
            {
                AudioManager.instance.StopSound("snd_bh6_boss_laser_sustain");
                SApplication.DestroyAndNull(ref this.m_effectBeam);
            }
            if (this.m_health > 0f)
            {
                this.CancelTarget();
                this.SetStateAction(ACTION_END_COMPETITION);
            }
        }

        /// <summary>
        /// Returns false and ignores the hit while collision is off, outside the competition, or
        /// while a hit reaction plays, so single hits do nothing for the length of that animation.
        /// Otherwise it returns true, even for a null attacker. When several zones overlap, the
        /// struck zone is the centre first, then the left, then the right.
        /// </summary>
        public override bool OnHit(GameActor attacker, float damage)
        {
            if ((this.m_isCollisionEnabled && this.m_isInCompetition) && (((this.m_state != ST_HIT_CENTER) && (this.m_state != ST_HIT_LEFT)) && (this.m_state != ST_HIT_RIGHT)))
            {
                if (attacker != null)
                {
                    bool hitCenter = this.m_boundsTargetCentral.Overlaps(attacker.boundsBodyDepth);
                    bool hitLeft = this.m_boundsTargetLeft.Overlaps(attacker.boundsBodyDepth);
                    bool hitRight = this.m_boundsTargetRight.Overlaps(attacker.boundsBodyDepth);
                    if ((hitCenter || hitLeft) || hitRight)
                    {
                        this.PlayHitEffect(hitCenter ? TARGET_CENTER : (hitLeft ? TARGET_LEFT : TARGET_RIGHT));
                        // Damage applies only when the struck zone is the highlighted one. The
                        // marker colour sets the factor: red and green deal full damage; yellow
                        // always uses factorDamageWrongTarget here; light blue uses it unless the
                        // attacker is the TYPE_WASABI friend; orange uses it unless the attacker
                        // is a bullet from a friend's weapon.
                        if ((hitCenter && (this.m_currentTarget == TARGET_CENTER)) || ((hitLeft && (this.m_currentTarget == TARGET_LEFT)) || (hitRight && (this.m_currentTarget == TARGET_RIGHT))))
                        {
                            AudioManager.instance.PlaySound("snd_bh6_boss_hit", AudioManager.DEFAULT_FADE_TIME);
                            float damageFactor = 1f;
                            if (this.m_fxTarget == this.m_fxTargetYellow)
                            {
                                damageFactor = this.m_bossData.factorDamageWrongTarget;
                            }
                            else if (this.m_fxTarget == this.m_fxTargetLightblue)
                            {
                                damageFactor = this.m_bossData.factorDamageWrongTarget;
                                if (attacker.IsType(GameDemo.TYPE_OBJ_FRIEND) && (((FriendPlayer)attacker).GetId() == DataFriend.TYPE_WASABI))
                                {
                                    damageFactor = 1f;
                                }
                            }
                            else if (this.m_fxTarget == this.m_fxTargetOrange)
                            {
                                damageFactor = this.m_bossData.factorDamageWrongTarget;
                                if (attacker.IsType(GameDemo.TYPE_OBJ_BULLET) && ((Bullet)attacker).weaponSource.owner.IsType(GameDemo.TYPE_OBJ_FRIEND))
                                {
                                    damageFactor = 1f;
                                }
                            }
                            this.m_health -= damage * damageFactor;
                            // The HUD takes health as a fraction between 0 and 1 of the data's
                            // maximum.
                            float healthPercent = this.m_health / this.m_data.health;
                            this.m_game.hud.SetBossHealth(healthPercent);
                            // In a stand phase, every countWeakTargets correct hits end the phase.
                            // Level 1 picks the strong attack once health is at or below
                            // factorHealthWarning times the maximum, and the weak attack
                            // otherwise; a maximum of 1000 with factor 0.5 gives the strong attack
                            // from 500 down. Other levels go to the health-based friend attack.
                            if ((this.m_stateAction == ACTION_STAND) || (this.m_stateAction == ACTION_STAND_SHOOT))
                            {
                                this.m_countTargetsHit++;
                                if (this.m_countTargetsHit >= this.m_bossData.countWeakTargets)
                                {
                                    this.m_countTargetsHit = 0;
                                    if (this.m_fightLevel == 1)
                                    {
                                        this.SetStateAction((this.m_health <= (this.m_bossData.factorHealthWarning * this.m_data.health)) ? ACTION_TRANSITION_ATTACK_STRONG : ACTION_TRANSITION_ATTACK_WEAK);
                                    }
                                    else
                                    {
                                        this.SetStateAction(ACTION_TRANSITION_ATTACK_HEALTH);
                                    }
                                }
                            }
                            // Hit reactions are skipped while the boss fires a volley or the beam,
                            // so those animations are not interrupted.
                            if (((this.m_stateAction != ACTION_ATTACK_STRONG) && (this.m_stateAction != ACTION_ATTACK_WEAK)) && (this.m_stateAction != ACTION_ATTACK_FOR_LEMMON))
                            {
                                if (hitCenter)
                                {
                                    this.GotoState(ST_HIT_CENTER);
                                }
                                else if (hitLeft)
                                {
                                    this.GotoState(ST_HIT_LEFT);
                                }
                                else if (hitRight)
                                {
                                    this.GotoState(ST_HIT_RIGHT);
                                }
                            }
                            // Health is clamped at 0 and the boss is shut down before OnDestroy.
                            // All events are cancelled first, so the only events left are the ones
                            // OnDestroy schedules.
                            if (this.m_health <= 0f)
                            {
                                this.m_health = 0f;
                                base.m_isCollisionEnabled = false;
                                this.m_events.CancelAllEvents();
                                base.CancelHorizontalMovement();
                                this.OnDestroy();
                            }
                            else if (!this.m_lowHealthVOPlayed && (this.m_health <= (0.4f * this.m_data.health)))
                            {
                                // One-time voice line when health first falls to 40% of the
                                // maximum or below.
                                AudioManager.instance.PlaySound("vo_bh6_fred_i_like", AudioManager.DEFAULT_FADE_TIME);
                                this.m_lowHealthVOPlayed = true;
                            }
                        }
                        else
                        {
                            // A hit on a zone that is not highlighted counts toward
                            // countWrongTargets only in the stand phases. Reaching that count
                            // forces the strong attack on level 1 and the health-based attack
                            // otherwise, and the counter starts over.
                            if ((this.m_stateAction == ACTION_STAND) || (this.m_stateAction == ACTION_STAND_SHOOT))
                            {
                                this.m_countWrongTargetsHit++;
                                if (this.m_countWrongTargetsHit >= this.m_bossData.countWrongTargets)
                                {
                                    this.m_countWrongTargetsHit = 0;
                                    this.SetStateAction((this.m_fightLevel == 1) ? ACTION_TRANSITION_ATTACK_STRONG : ACTION_TRANSITION_ATTACK_HEALTH);
                                }
                            }
                            AudioManager.instance.PlaySound("snd_bh6_boss_shield", AudioManager.DEFAULT_FADE_TIME);
                        }
                    }
                    else
                    {
                        // No zone was overlapped: only the shield sound plays, and the call still
                        // reports the hit as handled.
                        AudioManager.instance.PlaySound("snd_bh6_boss_shield", AudioManager.DEFAULT_FADE_TIME);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Per-frame damage from sustained attacks. Unlike OnHit, there is no hit-reaction guard
        /// and no hit counting, so the phase changes here only through death.
        /// EV_CONTINUOS_HIT_EFFECT serves as a 500 ms timer, so a new hit effect plays only when
        /// none is pending.
        /// </summary>
        public override bool OnContinuousHit(GameActor attacker, float damage)
        {
            if (!this.m_isCollisionEnabled || !this.m_isInCompetition)
            {
                return false;
            }
            if (attacker != null)
            {
                bool hitCenter = this.m_boundsTargetCentral.Overlaps(attacker.boundsBodyDepth);
                bool hitLeft = this.m_boundsTargetLeft.Overlaps(attacker.boundsBodyDepth);
                bool hitRight = this.m_boundsTargetRight.Overlaps(attacker.boundsBodyDepth);
                if ((hitCenter || hitLeft) || hitRight)
                {
                    if (this.m_events.GetRemainingTime(EV_CONTINUOS_HIT_EFFECT) == 0f)
                    {
                        this.m_events.ScheduleEvent(EV_CONTINUOS_HIT_EFFECT, 500f, new object[0]);
                        this.PlayHitEffect(hitCenter ? TARGET_CENTER : (hitLeft ? TARGET_LEFT : TARGET_RIGHT));
                    }
                    // The colour factors differ from OnHit: yellow is waived for the TYPE_FRED
                    // friend, while light blue and orange always use factorDamageWrongTarget.
                    if ((hitCenter && (this.m_currentTarget == TARGET_CENTER)) || ((hitLeft && (this.m_currentTarget == TARGET_LEFT)) || (hitRight && (this.m_currentTarget == TARGET_RIGHT))))
                    {
                        float damageFactor = 1f;
                        if (this.m_fxTarget == this.m_fxTargetYellow)
                        {
                            damageFactor = this.m_bossData.factorDamageWrongTarget;
                            if (attacker.IsType(GameDemo.TYPE_OBJ_FRIEND) && (((FriendPlayer)attacker).GetId() == DataFriend.TYPE_FRED))
                            {
                                damageFactor = 1f;
                            }
                        }
                        else if (this.m_fxTarget == this.m_fxTargetLightblue)
                        {
                            damageFactor = this.m_bossData.factorDamageWrongTarget;
                        }
                        else if (this.m_fxTarget == this.m_fxTargetOrange)
                        {
                            damageFactor = this.m_bossData.factorDamageWrongTarget;
                        }
                        this.m_health -= damage * damageFactor;
                    }
                    // The HUD update and the death check run on every overlapping call, including
                    // calls that dealt no damage.
                    float healthPercent = this.m_health / this.m_data.health;
                    this.m_game.hud.SetBossHealth(healthPercent);
                    if (this.m_health <= 0f)
                    {
                        this.m_health = 0f;
                        base.m_isCollisionEnabled = false;
                        this.m_events.CancelAllEvents();
                        base.CancelHorizontalMovement();
                        this.OnDestroy();
                    }
                }
            }
            // Returns true whenever collision is on and the boss is in the competition, even if
            // nothing overlapped or the attacker was null.
            return true;
        }

        /// <summary>
        /// Instant kill that works only once the boss is pinned in ST_COLLISION_MIDDLE and still
        /// alive. It uses the same shutdown order as a lethal hit.
        /// </summary>
        public void OnCheatDestroy()
        {
            if ((base.m_stateRangeCollision == ST_COLLISION_MIDDLE) && (this.m_health > 0f))
            {
                this.m_health = 0f;
                this.m_game.hud.SetBossHealth(0f);
                base.m_isCollisionEnabled = false;
                this.m_events.CancelAllEvents();
                base.CancelHorizontalMovement();
                this.OnDestroy();
            }
        }

        /// <summary>
        /// Defeat sequence. It stops the beam, clears the other objects in the level (the level
        /// must be a LevelEndless for this cast) and notifies the level. It then schedules the
        /// victory voice at 500 ms and EV_ALERT_DEFEAT at 3000 ms. ACTION_TRANSITION_DISAPPEAR has
        /// no entry setup, so SetStateAction only switches what Update does.
        /// </summary>
        public override void OnDestroy()
        {
            AudioManager.instance.StopSound("snd_bh6_boss_laser_buildup");
            AudioManager.instance.StopSound("snd_bh6_boss_laser_sustain");
            SApplication.DestroyAndNull(ref this.m_effectBeam);
            AudioManager.instance.PlaySound("snd_bh6_boss_die", AudioManager.DEFAULT_FADE_TIME);
            AudioManager.instance.PlaySound("snd_bh6_boss_warning", AudioManager.DEFAULT_FADE_TIME);
            ((LevelEndless)base.m_game.level).DisappearAllObjects();
            base.m_game.level.OnBossDefeated();
            this.m_events.ScheduleEvent(EV_VO_DEFEATED, 500f, new object[0]);
            this.SetStateAction(ACTION_TRANSITION_DISAPPEAR);
            // CancelTarget cancels only the target timer, so the two events scheduled above
            // remain.
            this.CancelTarget();
            this.m_game.AttachFx(ref this.m_fxAlertDefeat, FX_ALERT_DEFEAT, this.m_boneBody, false);
            this.m_events.ScheduleEvent(EV_ALERT_DEFEAT, 3000f, new object[0]);
        }

        /// <summary>
        /// In the shooting patrol, the end of each leg triggers a weak volley, whose
        /// EV_COMPLETE_ATTACK starts the next leg. In other phases the base class handles the end
        /// of the leg.
        /// </summary>
        protected override void OnHorizontalMoveCompleted(Movement motion)
        {
            if (this.m_stateAction == ACTION_STAND_SHOOT)
            {
                this.GotoState(ST_SHOOT_LEFT);
                this.m_events.ScheduleEvent(EV_SHOOT_LEFT, 50f, new object[0]);
            }
            else
            {
                base.OnHorizontalMoveCompleted(motion);
            }
        }

        /// <summary>
        /// Called when the centring move finishes, or directly with null. The finished motion is
        /// flagged for deletion, and the pending transition becomes its attack.
        /// </summary>
        protected void OnCenterPosition(Movement motion)
        {
            if (motion != null)
            {
                motion.SetAwaitingToDelete(true);
            }
            if (this.m_stateAction == ACTION_TRANSITION_ATTACK_STRONG)
            {
                this.SetStateAction(ACTION_ATTACK_STRONG);
            }
            else if (this.m_stateAction == ACTION_TRANSITION_ATTACK_WEAK)
            {
                this.SetStateAction(ACTION_ATTACK_WEAK);
            }
            else if (this.m_stateAction == ACTION_TRANSITION_ATTACK_HEALTH)
            {
                // Higher levels choose by the remaining health fraction: Wasabi at 0.75 or more,
                // Fred at 0.5 or more, Tomago at 0.25 or more, and Lemmon below that. Example: 600
                // of 1000 gives 0.6, so the Fred attack.
                float healthFactor = this.m_health / this.m_data.health;
                if (healthFactor >= 0.75f)
                {
                    this.SetStateAction(ACTION_ATTACK_FOR_WASABI);
                }
                else if (healthFactor >= 0.5f)
                {
                    this.SetStateAction(ACTION_ATTACK_FOR_FRED);
                }
                else if (healthFactor >= 0.25f)
                {
                    this.SetStateAction(ACTION_ATTACK_FOR_TOMAGO);
                }
                else
                {
                    this.SetStateAction(ACTION_ATTACK_FOR_LEMMON);
                }
            }
        }

        /// <summary>
        /// End of the entry descent: collision turns on and the range state becomes FAR, from which
        /// UpdateStateRangeCollision pins the boss in front of the player.
        /// </summary>
        protected override void OnInitAlignedMoveCompleted(Movement motion)
        {
            this.m_isCollisionEnabled = true;
            base.m_stateRangeCollision = ST_COLLISION_FAR;
        }

        /// <summary>
        /// In FAR, with a follow distance above NEAR_PLAYER_DEPTH, the boss waits until its depth
        /// gap to the player shrinks to that distance. It is then pinned there in MIDDLE and starts
        /// its stand phase. With a shorter follow distance it switches to NEAR once its body bounds
        /// come within NEAR_PLAYER_DEPTH, and all events are cancelled. In MIDDLE, z is set every
        /// frame to the player's z plus the follow distance plus the extra offset, which is how the
        /// friend attacks move the boss in depth.
        /// </summary>
        public override void UpdateStateRangeCollision(float dt)
        {
            switch (base.m_stateRangeCollision)
            {
                case ST_COLLISION_FAR:
                    if (this.m_followPlayerDistance > GameDemo.NEAR_PLAYER_DEPTH)
                    {
                        if ((base.m_position.z - base.m_player.z) <= this.m_followPlayerDistance)
                        {
                            this.z = base.m_player.z + this.m_followPlayerDistance;
                            base.m_stateRangeCollision = ST_COLLISION_MIDDLE;
                            this.SetStateAction((this.m_fightLevel == 1) ? ACTION_STAND : ACTION_STAND_SHOOT);
                        }
                        break;
                    }
                    if ((this.m_boundsBodyDepth.y - base.m_player.boundsBodyDepth.yMax) <= GameDemo.NEAR_PLAYER_DEPTH)
                    {
                        base.m_stateRangeCollision = ST_COLLISION_NEAR;
                        this.m_events.CancelAllEvents();
                    }
                    break;

                case ST_COLLISION_MIDDLE:
                    this.z = (base.m_player.z + this.m_followPlayerDistance) + this.m_extraFollowPlayerDistance;
                    break;

                default:
                    base.UpdateStateRangeCollision(dt);
                    break;
            }
        }

        /// <summary>
        /// Eases the facing's y toward the height difference between the player (plus
        /// m_offsetPlayerY) and the boss, closing 0.001 times dt of the gap per call; with dt = 16
        /// that is 1.6%. The z component is the raw depth gap, with no smoothing.
        /// </summary>
        protected void UpdateViewPoint(float dt)
        {
            this.m_currentViewPoint.y += (((base.m_player.clip.transform.position.y + this.m_offsetPlayerY) - base.m_clip.transform.position.y) - this.m_currentViewPoint.y) * 0.001f * dt;
            this.m_currentViewPoint.z = base.m_player.clip.transform.position.z - base.m_clip.transform.position.z;
            base.m_clip.transform.forward = this.m_currentViewPoint;
        }

        /// <summary>
        /// Per-frame step: recentre the collision rects, run the continuous part of the current
        /// phase, turn to face the player except while appearing or departing, then run the base
        /// update.
        /// </summary>
        public override void Update(float dt)
        {
            if (this.m_state != GameActor.ST_DESTROYED)
            {
                this.m_boundsTargetCentral.x = this.m_boneTargetCentral.position.x - (this.m_boundsTargetCentral.width * 0.5f);
                this.m_boundsTargetCentral.y = this.m_boneTargetCentral.position.z - (this.m_boundsTargetCentral.height * 0.5f);
                this.m_boundsTargetLeft.x = this.m_boneTargetLeft.position.x - (this.m_boundsTargetLeft.width * 0.5f);
                this.m_boundsTargetLeft.y = this.m_boneTargetLeft.position.z - (this.m_boundsTargetLeft.height * 0.5f);
                this.m_boundsTargetRight.x = this.m_boneTargetRight.position.x - (this.m_boundsTargetRight.width * 0.5f);
                this.m_boundsTargetRight.y = this.m_boneTargetRight.position.z - (this.m_boundsTargetRight.height * 0.5f);
                // Beam rect x follows the sweep: the depth gap times tan(yaw), with 0.01745329
                // converting degrees to radians. Example: a gap of 20 and a yaw of 45 put it 20
                // units left of the boss's x. Its y is centred on the player's depth.
                this.m_boundsCollisionBeam.x = base.m_position.x - ((base.m_position.z - base.m_player.z) * Mathf.Tan(this.m_currentBeamAngle.y * 0.01745329f));
                this.m_boundsCollisionBeam.y = base.m_player.clip.transform.position.z - (this.m_boundsCollisionBeam.height * 0.5f);
            }
            switch (this.m_stateAction)
            {
                // While aligning, the boss moves along the stored direction at twice the player's
                // forward speed, in y and z only. Once y passes below the target height it snaps
                // to that height and the alignment ends. While FAR, it keeps pace with the player
                // in z.
                case ACTION_APPEAR:
                    if (base.m_stateRangeCollision == ST_COLLISION_ALIGNING)
                    {
                        this.SetSpeed(((this.m_alignedSpeedVector * 2f) * base.m_player.forwardSpeed));
                        base.SetPosition(base.m_position.x, base.m_position.y + (base.m_speedY * dt), base.m_position.z + (base.m_speedZ * dt));
                        if (base.m_position.y < this.m_alignedPositionTarget.y)
                        {
                            this.y = this.m_alignedPositionTarget.y;
                            this.OnInitAlignedMoveCompleted(null);
                            // EV_WAIT_INIT is scheduled by whichever finishes last, the descent or
                            // the 180 degree turn, because both ends check for the other.
                            if (this.m_currentRotation.y == 180f)
                            {
                                this.m_events.ScheduleEvent(EV_WAIT_INIT, 1000f, new object[0]);
                            }
                        }
                    }
                    else if (base.m_stateRangeCollision == ST_COLLISION_FAR)
                    {
                        this.z += base.m_player.forwardSpeed * dt;
                    }
                    // The turn speeds up: its speed grows by half of initRotationSpeed per unit of
                    // dt, and the yaw is clamped to exactly 180 so the equality checks hold.
                    if (this.m_currentRotation.y < 180f)
                    {
                        this.m_currentRotation.y += this.m_rotationSpeed * dt;
                        this.m_rotationSpeed += (this.m_bossData.initRotationSpeed * 0.5f) * dt;
                        if (this.m_currentRotation.y > 180f)
                        {
                            this.m_currentRotation.y = 180f;
                            if (this.m_stateRangeCollision == ST_COLLISION_FAR)
                            {
                                this.m_events.ScheduleEvent(EV_WAIT_INIT, 1000f, new object[0]);
                            }
                            AudioManager.instance.PlaySoundRandomly(new string[] { "vo_bighero6_minigame_correct", "vo_bh6_wasabi_heights", "vo_bh6_fred_underattack" });
                        }
                        this.m_clip.transform.rotation = Quaternion.Euler(this.m_currentRotation);
                    }
                    break;

                // After defeat or the end of the competition, a negative offset left by the Wasabi
                // lunge is eased back to 0 at four times the data speed.
                case ACTION_TRANSITION_DISAPPEAR:
                case ACTION_END_COMPETITION:
                    if (this.m_extraFollowPlayerDistance < 0f)
                    {
                        this.m_extraFollowPlayerDistance += (this.m_data.speed * 4f) * dt;
                        if (this.m_extraFollowPlayerDistance > 0f)
                        {
                            this.m_extraFollowPlayerDistance = 0f;
                        }
                    }
                    break;

                // Level 1 departure: the boss climbs at three times the data speed until
                // EV_DISAPPEAR_COMPLETE.
                case ACTION_DISAPPEAR:
                    {
                        this.y += (this.m_data.speed * 3f) * dt;
                        break;
                    }
                // Fred cycle while its timer runs. Step 0 retreats the offset at six times speed,
                // up to 30 scaled units. Step 1 spawns metal hazards 5 units nearer the player
                // than the boss. Steps 2 and 4 wait for events, and step 3 returns the offset to 0
                // at four times speed. When the timer expires, the offset is eased to 0 from
                // either side before ACTION_STAND_SHOOT.
                case ACTION_ATTACK_FOR_FRED:
                    if (this.m_timeCurrentStateAction <= 0f)
                    {
                        if (this.m_extraFollowPlayerDistance > 0f)
                        {
                            this.m_extraFollowPlayerDistance -= (this.m_data.speed * 3.5f) * dt;
                            if (this.m_extraFollowPlayerDistance < 0f)
                            {
                                this.m_extraFollowPlayerDistance = 0f;
                            }
                        }
                        else if (this.m_extraFollowPlayerDistance < 0f)
                        {
                            this.m_extraFollowPlayerDistance += (this.m_data.speed * 3.5f) * dt;
                            if (this.m_extraFollowPlayerDistance > 0f)
                            {
                                this.m_extraFollowPlayerDistance = 0f;
                            }
                        }
                        else
                        {
                            this.SetStateAction(ACTION_STAND_SHOOT);
                        }
                        break;
                    }
                    // The timer runs down only while the cycle is active. Once it reaches 0 or
                    // below, the branch above takes over on the next frame.
                    this.m_timeCurrentStateAction -= dt;
                    if (this.m_stateSubAction != 0)
                    {
                        if (this.m_stateSubAction == 1)
                        {
                            this.AddRowHazards(GameDemo.settings.GetDataHazard("metal"), SCommon.GetRandom(this.m_bossData.generateShootersMin, this.m_bossData.generateShootersMax + 1), base.m_position.z - (5f * GameDemo.settings.bonusFactorDistance));
                            this.m_stateSubAction = 2;
                            this.m_events.ScheduleEvent(EV_WAIT_FRED_SHOOTERS, 2500f, new object[0]);
                        }
                        else if (this.m_stateSubAction == 3)
                        {
                            this.m_extraFollowPlayerDistance -= (this.m_data.speed * 4f) * dt;
                            if (this.m_extraFollowPlayerDistance <= 0f)
                            {
                                this.m_extraFollowPlayerDistance = 0f;
                                this.m_stateSubAction = 4;
                                this.m_events.ScheduleEvent(EV_WAIT_FRED_ATTACK, 2000f, new object[0]);
                            }
                        }
                        break;
                    }
                    this.m_extraFollowPlayerDistance += (this.m_data.speed * 6f) * dt;
                    if (this.m_extraFollowPlayerDistance > (30f * GameDemo.settings.bonusFactorDistance))
                    {
                        this.m_extraFollowPlayerDistance = 30f * GameDemo.settings.bonusFactorDistance;
                        this.m_stateSubAction = 1;
                    }
                    break;

                // Beam sweep: the yaw changes by m_currentBeamSpeed times dt and stops 90 degrees
                // from its start, scheduling the next pause. While the beam exists and moves, the
                // player takes the data damage on every frame its bounds overlap the beam rect.
                case ACTION_ATTACK_FOR_LEMMON:
                    if ((this.m_effectBeam != null) && (this.m_currentBeamSpeed != 0f))
                    {
                        this.m_currentBeamAngle.y += this.m_currentBeamSpeed * dt;
                        if (this.m_currentBeamSpeed < 0f)
                        {
                            if ((this.m_initBeamAngle - this.m_currentBeamAngle.y) > 90f)
                            {
                                this.m_currentBeamAngle.y = this.m_initBeamAngle - 90f;
                                this.m_currentBeamSpeed = 0f;
                                this.m_events.ScheduleEvent(EV_BEAM_PAUSE_RIGHT, this.m_bossData.beamRightPause, new object[0]);
                            }
                        }
                        else if ((this.m_currentBeamAngle.y - this.m_initBeamAngle) > 90f)
                        {
                            this.m_currentBeamAngle.y = this.m_initBeamAngle + 90f;
                            this.m_currentBeamSpeed = 0f;
                            this.m_events.ScheduleEvent(EV_BEAM_PAUSE_END, this.m_bossData.beamEndPause, new object[0]);
                        }
                        this.m_effectBeam.transform.rotation = Quaternion.Euler(this.m_currentBeamAngle);
                        if (this.m_boundsCollisionBeam.Overlaps(base.m_player.boundsBodyDepth))
                        {
                            base.m_player.OnHit(this, this.m_data.damage);
                        }
                    }
                    break;

                // Wasabi cycle: retreat at 7.5 times speed to 40 scaled units, spawn metal2
                // hazards 25 units farther from the player than the boss, and wait 1800 ms. Then
                // lunge to 11 units inside the normal follow distance, wait 2500 ms and repeat.
                case ACTION_ATTACK_FOR_WASABI:
                    if (this.m_timeCurrentStateAction <= 0f)
                    {
                        if (this.m_extraFollowPlayerDistance > 0f)
                        {
                            this.m_extraFollowPlayerDistance -= (this.m_data.speed * 3.5f) * dt;
                            if (this.m_extraFollowPlayerDistance < 0f)
                            {
                                this.m_extraFollowPlayerDistance = 0f;
                            }
                        }
                        else if (this.m_extraFollowPlayerDistance < 0f)
                        {
                            this.m_extraFollowPlayerDistance += (this.m_data.speed * 3.5f) * dt;
                            if (this.m_extraFollowPlayerDistance > 0f)
                            {
                                this.m_extraFollowPlayerDistance = 0f;
                            }
                        }
                        else
                        {
                            this.SetStateAction(ACTION_STAND_SHOOT);
                        }
                        break;
                    }
                    this.m_timeCurrentStateAction -= dt;
                    if (this.m_stateSubAction != 0)
                    {
                        if (this.m_stateSubAction == 1)
                        {
                            this.AddRowHazards(GameDemo.settings.GetDataHazard("metal2"), SCommon.GetRandom(this.m_bossData.generateShootersMin, this.m_bossData.generateShootersMax + 1), base.m_position.z + (25f * GameDemo.settings.bonusFactorDistance));
                            this.m_stateSubAction = 2;
                            this.m_events.ScheduleEvent(EV_WAIT_WASABI_SHOOTERS, 1800f, new object[0]);
                        }
                        else if (this.m_stateSubAction == 3)
                        {
                            this.m_extraFollowPlayerDistance -= (this.m_data.speed * 7.5f) * dt;
                            if (this.m_extraFollowPlayerDistance <= (-11f * GameDemo.settings.bonusFactorDistance))
                            {
                                this.m_extraFollowPlayerDistance = -11f * GameDemo.settings.bonusFactorDistance;
                                this.m_stateSubAction = 4;
                                this.m_events.ScheduleEvent(EV_WAIT_WASABI_ATTACK, 2500f, new object[0]);
                            }
                        }
                        break;
                    }
                    this.m_extraFollowPlayerDistance += (this.m_data.speed * 7.5f) * dt;
                    if (this.m_extraFollowPlayerDistance > (40f * GameDemo.settings.bonusFactorDistance))
                    {
                        this.m_extraFollowPlayerDistance = 40f * GameDemo.settings.bonusFactorDistance;
                        this.m_stateSubAction = 1;
                    }
                    break;

                // Tomago cycle: retreat at 4.5 times speed to 25 scaled units, spawn shooter
                // enemies at the boss's depth, wait, return to 0 and wait. The offset never goes
                // negative in this cycle, so the exit only eases a positive offset.
                case ACTION_ATTACK_FOR_TOMAGO:
                    if (this.m_timeCurrentStateAction <= 0f)
                    {
                        if (this.m_extraFollowPlayerDistance > 0f)
                        {
                            this.m_extraFollowPlayerDistance -= (this.m_data.speed * 3.5f) * dt;
                            if (this.m_extraFollowPlayerDistance < 0f)
                            {
                                this.m_extraFollowPlayerDistance = 0f;
                            }
                        }
                        else
                        {
                            this.SetStateAction(ACTION_STAND_SHOOT);
                        }
                        break;
                    }
                    this.m_timeCurrentStateAction -= dt;
                    if (this.m_stateSubAction != 0)
                    {
                        if (this.m_stateSubAction == 1)
                        {
                            this.AddRowEnemies(GameDemo.settings.GetDataHazard("shooter2"), SCommon.GetRandom(this.m_bossData.generateShootersMin, this.m_bossData.generateShootersMax + 1), base.m_position.z);
                            this.m_stateSubAction = 2;
                            this.m_events.ScheduleEvent(EV_WAIT_TOMAGO_SHOOTERS, 2500f, new object[0]);
                        }
                        else if (this.m_stateSubAction == 3)
                        {
                            this.m_extraFollowPlayerDistance -= (this.m_data.speed * 4.5f) * dt;
                            if (this.m_extraFollowPlayerDistance <= 0f)
                            {
                                this.m_extraFollowPlayerDistance = 0f;
                                this.m_stateSubAction = 4;
                                this.m_events.ScheduleEvent(EV_WAIT_TOMAGO_ATTACK, 2000f, new object[0]);
                            }
                        }
                        break;
                    }
                    this.m_extraFollowPlayerDistance += (this.m_data.speed * 4.5f) * dt;
                    if (this.m_extraFollowPlayerDistance > (25f * GameDemo.settings.bonusFactorDistance))
                    {
                        this.m_extraFollowPlayerDistance = 25f * GameDemo.settings.bonusFactorDistance;
                        this.m_stateSubAction = 1;
                    }
                    break;
            }
            // The entry sets the clip rotation directly and the departure keeps its last facing,
            // so the facing update is skipped in those two phases.
            if ((this.m_stateAction != ACTION_APPEAR) && (this.m_stateAction != ACTION_DISAPPEAR))
            {
                this.UpdateViewPoint(dt);
            }
            base.Update(dt);
        }

        /// <summary>
        /// Stops every looping sound the boss may own, destroys all its effects and the secondary
        /// weapon, then releases the base actor.
        /// </summary>
        public override void Free()
        {
            AudioManager.instance.StopSound("snd_bh6_boss_warning");
            AudioManager.instance.StopSound("snd_bh6_boss_presence");
            AudioManager.instance.StopSound("snd_bh6_boss_laser_buildup");
            AudioManager.instance.StopSound("snd_bh6_boss_laser_sustain");
            SApplication.DestroyAndNull(ref this.m_fxAlertDefeat);
            SApplication.DestroyAndNull(ref this.m_effectBeam);
            SApplication.DestroyAndNull(ref this.m_fxTargetRed);
            SApplication.DestroyAndNull(ref this.m_fxTargetGreen);
            SApplication.DestroyAndNull(ref this.m_fxTargetYellow);
            SApplication.DestroyAndNull(ref this.m_fxTargetOrange);
            SApplication.DestroyAndNull(ref this.m_fxTargetLightblue);
            this.m_fxTarget = null;
            if (this.m_secondaryWeapon != null)
            {
                this.m_secondaryWeapon.Free();
                this.m_secondaryWeapon = null;
            }
            base.Free();
        }

        /// <summary>
        /// One-based fight level set at construction.
        /// </summary>
        public int fightLevel
        {
            get
            {
                return this.m_fightLevel;
            }
        }
    }
}
