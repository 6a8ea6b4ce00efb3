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
        protected const int TARGET_CENTER = 0;
        protected const int TARGET_LEFT = 1;
        protected const int TARGET_RIGHT = 2;
        protected const int TOTAL_TARGETS = 3;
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
        protected const int ACTION_STAND_SHOOT = 0x10;
        protected const int EV_TARGET_TIME = 100;
        protected const int EV_SHOOT_LEFT = 0x65;
        protected const int EV_SHOOT_RIGHT = 0x66;
        protected const int EV_SHOOT_DUAL = 0x67;
        protected const int EV_CHARGE_COMPLETED = 0x68;
        protected const int EV_COMPLETE_SHOOT_DUAL = 0x69;
        protected const int EV_COMPLETE_ATTACK = 0x6a;
        protected const int EV_ANIM_SHOOT_RIGHT = 0x6b;
        protected const int EV_ALERT_DEFEAT = 0x6c;
        protected const int EV_WAIT_INIT = 0x6d;
        protected const int EV_DISAPPEAR_COMPLETE = 110;
        protected const int EV_VO_DEFEATED = 0x6f;
        protected const int EV_SHOOT_BEAM = 0x71;
        protected const int EV_BEAM_PAUSE_LEFT = 0x72;
        protected const int EV_BEAM_PAUSE_RIGHT = 0x73;
        protected const int EV_BEAM_PAUSE_END = 0x74;
        protected const int EV_WAIT_FRED_SHOOTERS = 0x75;
        protected const int EV_WAIT_FRED_ATTACK = 0x76;
        protected const int EV_WAIT_WASABI_SHOOTERS = 0x77;
        protected const int EV_WAIT_WASABI_ATTACK = 120;
        protected const int EV_WAIT_TOMAGO_SHOOTERS = 0x79;
        protected const int EV_WAIT_TOMAGO_ATTACK = 0x7a;
        protected const int EV_CONTINUOS_HIT_EFFECT = 0x7b;
        protected const int ST_SHOOT_LEFT = 100;
        protected const int ST_SHOOT_RIGHT = 0x65;
        protected const int ST_SHOOT_DUAL = 0x66;
        protected const int ST_HIT_LEFT = 0x67;
        protected const int ST_HIT_RIGHT = 0x68;
        protected const int ST_HIT_CENTER = 0x69;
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
        protected Rect m_boundsTargetCentral;
        protected Rect m_boundsTargetLeft;
        protected Rect m_boundsTargetRight;
        protected GameObject m_fxTarget;
        protected GameObject m_fxTargetRed;
        protected GameObject m_fxTargetGreen;
        protected GameObject m_fxTargetYellow;
        protected GameObject m_fxTargetOrange;
        protected GameObject m_fxTargetLightblue;
        protected GameObject m_fxAlertDefeat;
        protected GameObject m_effectBeam;
        protected int m_stateAction;
        protected int m_stateSubAction;
        protected int m_currentTarget;
        protected int m_countTargetsHit;
        protected int m_countWrongTargetsHit;
        protected Weapon m_secondaryWeapon;
        protected Vector3 m_currentViewPoint;
        protected float m_offsetPlayerY;
        protected bool m_lowHealthVOPlayed;
        protected int m_fightLevel;
        protected float m_currentBeamSpeed;
        protected Vector3 m_currentBeamAngle;
        protected float m_initBeamAngle;
        protected Rect m_boundsCollisionBeam;
        protected Vector3 m_currentRotation;
        protected float m_rotationSpeed;
        protected Vector3 m_alignedSpeedVector;
        protected Vector3 m_alignedPositionTarget;
        protected float m_timeCurrentStateAction;
        protected BossData m_bossData;
        protected float m_extraFollowPlayerDistance;

        public EnemyBoss(GameDemo game, PlayerEndless player, float x, float y, float z, int indexBoss) : base(game, player, x, y, z, BossData.dataList[indexBoss].hazardData)
        {
            this.m_typeActor |= 0x40;
            this.m_bossData = BossData.dataList[indexBoss];
            this.m_boneTargetCentral = SApplication.FindBone(this.m_clip, "Point_boss_base/Bone_boss_body_01/Bone_boss_body_light_00");
            this.m_boneTargetLeft = SApplication.FindBone(this.m_clip, "Point_boss_base/Bone_boss_body_01/Bone_boss_body_03/Bone_boss_body_back_r/Bone_boss_rocket_r/Bone_boss_link_r_04/Bone_boss_r_light_04");
            this.m_boneTargetRight = SApplication.FindBone(this.m_clip, "Point_boss_base/Bone_boss_body_01/Bone_boss_body_03/Bone_boss_body_back_l/Bone_boss_rocket_l/Bone_boss_link_l_04/Bone_boss_l_light_04");
            this.m_boneTurbineLeft = SApplication.FindBone(this.m_clip, "Point_boss_base/Bone_boss_body_01/Bone_boss_body_03/Bone_boss_body_back_r/Bone_boss_rocket_r/Bone_boss_rocket_r_fire");
            this.m_boneTurbineRight = SApplication.FindBone(this.m_clip, "Point_boss_base/Bone_boss_body_01/Bone_boss_body_03/Bone_boss_body_back_l/Bone_boss_rocket_l/Bone_boss_rocket_l_fire");
            this.m_boneWeaponLeft = SApplication.FindBone(this.m_clip, "Point_boss_base/Bone_boss_body_01/Bone_boss_body_02/Bone_boss_uparm_l/Bone_boss_arm_l/Bone_boss_link_l_02/Bone_boss_arm_l_light_02");
            this.m_boneWeaponRight = SApplication.FindBone(this.m_clip, "Point_boss_base/Bone_boss_body_01/Bone_boss_body_02/Bone_boss_uparm_r/Bone_boss_arm_r/Bone_boss_link_r_02/Bone_boss_arm_r_light_02");
            this.m_boneBody = SApplication.FindBone(this.m_clip, "Point_boss_base/Bone_boss_body_01/Bone_boss_body_02");
            this.m_boundsTargetCentral = this.m_bossData.collisionTargetCenter;
            this.m_boundsTargetLeft = this.m_bossData.collisionTargetLeft;
            this.m_boundsTargetRight = this.m_bossData.collisionTargetRight;
            this.m_boundsCollisionBeam = new Rect(0f, 0f, 1f * GameDemo.settings.bonusFactorDistance, 3f * GameDemo.settings.bonusFactorDistance);
            this.m_stateAction = 1;
            this.m_stateSubAction = 0;
            this.m_currentTarget = -1;
            this.m_fightLevel = indexBoss + 1;
            this.m_extraFollowPlayerDistance = 0f;
            this.m_game.AttachFx(ref this.m_fxTargetRed, "effects/boss_target", this.m_boneTargetCentral, false);
            this.m_game.AttachFx(ref this.m_fxTargetGreen, "effects/boss_target_green", this.m_boneTargetCentral, false);
            this.m_game.AttachFx(ref this.m_fxTargetOrange, "effects/boss_target_orange", this.m_boneTargetCentral, false);
            this.m_game.AttachFx(ref this.m_fxTargetYellow, "effects/boss_target_yellow", this.m_boneTargetCentral, false);
            this.m_game.AttachFx(ref this.m_fxTargetLightblue, "effects/boss_target_lightblue", this.m_boneTargetCentral, false);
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
            if (this.m_data.totalWeapons.Count > 1)
            {
                this.m_secondaryWeapon = new Weapon(this.m_game, this.m_player, this, this.m_data.weaponOffset, GameDemo.settings.dataWeapons[this.m_data.totalWeapons[1]], "dummy_object");
                this.m_secondaryWeapon.clip.SetActive(false);
            }
            this.m_game.AttachFx(ref this.m_efxTurbineLeft, "effects/boss_turbine", this.m_boneTurbineLeft, false);
            this.m_game.AttachFx(ref this.m_efxTurbineRight, "effects/boss_turbine", this.m_boneTurbineRight, false);
        }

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

        public override void SetInitAlignedMovement(Vector3 positionTarget)
        {
            this.m_events.CancelEvent(2, false);
            if (positionTarget == base.m_position)
            {
                return;
            }
            if (this.m_motion != null)
            {
                this.m_motion.Free();
            }
            base.m_stateRangeCollision = 5;
            this.m_alignedSpeedVector = (positionTarget - base.m_position).normalized;
            this.m_alignedPositionTarget = positionTarget;
            this.SetStateAction(2);
            AudioManager.instance.PlaySound("snd_bh6_boss_presence", 2);
        }

        public override void RemoveDisappearing()
        {
        }

        public override void CancelFollowPlayerAction()
        {
        }

        public override Vector3 GetBoundsPosition()
        {
            return GameActor.GetLinealPosition(this.m_boneTargetCentral.position);
        }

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

        protected override void InitCharacterStates()
        {
            base.AddState(1, this.m_data.animBase + "_stand", 0, false);
            base.AddState(100, this.m_data.animBase + "_shootleft", 1, false);
            base.AddState(0x65, this.m_data.animBase + "_shootright", 1, false);
            base.AddState(0x66, this.m_data.animBase + "_shootdual", 1, false);
            base.AddState(0x33, this.m_data.animBase + "_stand", 0, false);
            base.AddState(0x67, this.m_data.animBase + "_hitright", 1, false);
            base.AddState(0x68, this.m_data.animBase + "_hitleft", 1, false);
            base.AddState(0x69, this.m_data.animBase + "_hitfront", 1, false);
        }

        protected override bool GotoState(int state)
        {
            if (base.GotoState(state))
            {
                switch (this.m_state)
                {
                    case 100:
                    case 0x65:
                    case 0x66:
                        AudioManager.instance.PlaySound("snd_bh6_boss_shoot_normal", 2);
                        break;
                }
                return true;
            }
            return false;
        }

        protected void SelectTarget(int target)
        {
            if ((target >= 0) && (target < 3))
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
                    Transform boneTargetCentral = this.m_boneTargetCentral;
                    switch (this.m_currentTarget)
                    {
                        case 0:
                            boneTargetCentral = this.m_boneTargetCentral;
                            break;

                        case 1:
                            boneTargetCentral = this.m_boneTargetLeft;
                            break;

                        case 2:
                            boneTargetCentral = this.m_boneTargetRight;
                            break;
                    }
                    this.m_fxTarget.transform.position = boneTargetCentral.position;
                    this.m_fxTarget.transform.parent = boneTargetCentral;
                }
            }
        }

        protected void SelectNextTarget(bool isRecursive = false)
        {
            if (this.m_currentTarget + 1 >= 3)
            {
                this.m_currentTarget = 0;
            }
            else
            {
                this.m_currentTarget++;
            }
            if (this.m_currentTarget == 0)
            {
                if ((this.m_stateAction == 12) || (this.m_stateAction == 8))
                {
                    this.SelectNextTarget(isRecursive);
                    return;
                }
            }
            this.SelectTarget(this.m_currentTarget);
            if (isRecursive)
            {
                this.m_events.CancelEvent(100, false);
                this.m_events.ScheduleEvent(100, this.m_bossData.intervalTarget, new object[0]);
            }
        }

        protected void CancelTarget()
        {
            if (this.m_fxTarget != null)
            {
                this.m_currentTarget = -1;
                this.m_fxTarget.SetActive(false);
                this.m_fxTarget = null;
                this.m_events.CancelEvent(100, false);
            }
        }

        private GameObject GetSpecificFxTarget()
        {
            GameObject fxTarget = null;
            switch (this.m_stateAction)
            {
                case 3:
                case 7:
                case 8:
                case 0x10:
                    fxTarget = this.m_fxTargetRed;
                    break;

                case 11:
                    fxTarget = this.m_fxTargetYellow;
                    break;

                case 12:
                    fxTarget = this.m_fxTargetGreen;
                    break;

                case 13:
                    fxTarget = this.m_fxTargetLightblue;
                    break;

                case 14:
                    fxTarget = this.m_fxTargetOrange;
                    break;
            }
            return fxTarget;
        }

        protected void SetStateAction(int action)
        {
            if (this.m_stateAction != action)
            {
                int previousAction = this.m_stateAction;
                this.m_stateAction = action;
                this.m_stateSubAction = 0;
                switch (this.m_stateAction)
                {
                    case 1:
                        this.m_currentViewPoint = this.m_clip.transform.forward;
                        break;

                    case 2:
                    case 9:
                    case 10:
                    case 15:
                        break;
 
                    case 3:
                    case 0x10:
                        {
                            if (this.m_movementLimitRight > this.m_movementLimitLeft)
                            {
                                this.SetHorizontalMovement(this.m_movementLimitLeft, this.m_movementLimitRight);
                            }
                            else
                            {
                                this.SetHorizontalMovement(base.m_position.x - (this.m_bossData.displacementHorizontal * 0.5f), base.m_position.x + (this.m_bossData.displacementHorizontal * 0.5f));
                            }
                            if (this.m_events.GetRemainingTime(100) == 0f)
                            {
                                this.SelectNextTarget(true);
                            }
                            if (((this.m_state != 0x69) && (this.m_state != 0x67)) && (this.m_state != 0x68))
                            {
                                this.GotoState(1);
                            }
                            break;
                        }
                    case 4:
                    case 5:
                    case 6:
                        {
                            this.CancelTarget();
                            if ((previousAction == 3) || (previousAction == 0x10))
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
                    case 7:
                        {
                            GameObject chargeFx = SApplication.Instantiate(FX_CHARGE_BULLET, this.m_boneWeaponRight.position);
                            chargeFx.transform.parent = this.m_boneWeaponRight;
                            chargeFx = SApplication.Instantiate(FX_CHARGE_BULLET, this.m_boneWeaponLeft.position);
                            chargeFx.transform.parent = this.m_boneWeaponLeft;
                            this.m_events.ScheduleEvent(0x68, this.m_bossData.dualChargeTime, new object[0]);
                            break;
                        }
                    case 8:
                        this.SelectNextTarget(true);
                        this.GotoState(100);
                        this.m_events.ScheduleEvent(0x65, 50f, new object[0]);
                        break;

                    case 11:
                    case 12:
                    case 13:
                    case 14:
                        break;
                }
                if (this.m_stateAction == 11)
                {
                    SApplication.Warn("ACTION_ATTACK_FOR_FRED");
                    this.m_timeCurrentStateAction = GameDemo.settings.GetDataFriend(1).timeAction;
                    this.m_extraFollowPlayerDistance = 0f;
                    this.SelectTarget(0);
                }
                else if (this.m_stateAction == 12)
                {
                    SApplication.Warn("ACTION_ATTACK_FOR_LEMMON");
                    GameObject chargeBeamFx = SApplication.Instantiate(FX_CHARGE_BEAM, this.m_boneTargetCentral.position);
                    chargeBeamFx.transform.parent = this.m_boneTargetCentral;
                    this.m_events.ScheduleEvent(0x71, 3000f, new object[0]);
                    AudioManager.instance.PlaySound("snd_bh6_boss_laser_buildup", 2);
                    this.SelectNextTarget(true);
                }
                else if (this.m_stateAction == 13)
                {
                    SApplication.Warn("ACTION_ATTACK_FOR_WASABI");
                    this.m_timeCurrentStateAction = GameDemo.settings.GetDataFriend(0).timeAction;
                    this.SelectTarget(0);
                }
                else if (this.m_stateAction == 14)
                {
                    SApplication.Warn("ACTION_ATTACK_FOR_TOMAGO");
                    this.m_timeCurrentStateAction = GameDemo.settings.GetDataFriend(2).timeAction;
                    this.SelectTarget(0);
                }
            }
        }

        protected void PlayHitEffect(int target)
        {
            Transform parent = null;
            switch (target)
            {
                case 0:
                    parent = this.m_boneTargetCentral;
                    break;

                case 1:
                    parent = this.m_boneTargetLeft;
                    break;

                case 2:
                    parent = this.m_boneTargetRight;
                    break;
            }
            if (parent != null)
            {
                GameObject hitFx = null;
                this.m_game.AttachFx(ref hitFx, (target == this.m_currentTarget) ? FX_HIT : FX_HIT_FAIL, parent, false);
            }
        }

        protected void AddRowEnemies(DataHazard data, int amount, float pz)
        {
            if (amount > 4)
            {
                amount = 4;
            }
            List<int> list = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                list.Add(i);
            }
            SeedEnemyBot seedEnemyBot = null;
            int column = 0;
            int index = 0;
            for (int j = 0; j < amount; j++)
            {
                index = SCommon.GetRandom(0, list.Count);
                column = list[index];
                list.RemoveAt(index);
                seedEnemyBot = new SeedEnemyBot(this.m_game, this.m_player, ObjectsGenerator.INIT_COLUMN + (ObjectsGenerator.OFFSET_COLUMN * column), this.m_player.y, pz, data);
                seedEnemyBot.SetColumn(column);
                seedEnemyBot.SetItemBonus(1 + SCommon.GetRandom(0, 4));
                this.m_game.AddActor(seedEnemyBot.Instantiate());
            }
        }

        protected void AddRowHazards(DataHazard data, int amount, float pz)
        {
            if (amount > 4)
            {
                amount = 4;
            }
            List<int> list = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                list.Add(i);
            }
            SeedEnemy seedEnemy = null;

            int column = 0;
            int index = 0;
            for (int j = 0; j < amount; j++)
            {
                index = SCommon.GetRandom(0, list.Count);
                column = list[index];
                list.RemoveAt(index);
                seedEnemy = new SeedEnemy(this.m_game, this.m_player, ObjectsGenerator.INIT_COLUMN + (ObjectsGenerator.OFFSET_COLUMN * column), this.m_player.y, pz, data);
                seedEnemy.SetItemBonus(1 + SCommon.GetRandom(0, 4));
                this.m_game.AddActor(seedEnemy.Instantiate());
            }
        }

        public override void OnEvent(int idEvent, params object[] eventParams)
        {
            Vector3 direction;
            Bullet bullet;
            GameObject shootBeamFx;
            switch (idEvent)
            {
                case 100:
                    if ((this.m_fxTarget != null) && this.m_fxTarget.activeSelf)
                    {
                        this.SelectNextTarget(true);
                        return;
                    }
                    break;

                case 0x65:
                    this.m_weapon.SetPosition(this.m_boneWeaponLeft.position.x, base.GetLinealY(this.m_boneWeaponLeft.position.y), this.m_boneWeaponLeft.position.z);
                    this.ShootToPlayer();
                    this.m_events.ScheduleEvent(0x6b, this.m_bossData.nextShootTime, new object[0]);
                    return;
                case 0x6b:
                    this.GotoState(0x65);
                    this.m_events.ScheduleEvent(0x66, 50f, new object[0]);
                    return;

                case 0x66:
                    this.m_weapon.SetPosition(this.m_boneWeaponRight.position.x, base.GetLinealY(this.m_boneWeaponRight.position.y), this.m_boneWeaponRight.position.z);
                    this.ShootToPlayer();
                    this.m_events.ScheduleEvent(0x6a, this.m_bossData.nextShootTime, new object[0]);
                    return;

                case 0x6a:
                    if (this.m_stateAction == 0x10)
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
                        this.SetStateAction(3);
                    }
                    return;

                case 0x68:
                    this.GotoState(0x66);
                    this.m_events.ScheduleEvent(0x67, 50f, new object[0]);
                    return;

                case 0x67:
                    this.m_secondaryWeapon.SetPosition(this.m_boneWeaponLeft.position.x, base.GetLinealY(this.m_boneWeaponLeft.position.y), this.m_boneWeaponLeft.position.z);
                    direction = base.m_player.position - this.m_position;
                    direction.x = 0f;
                    bullet = this.m_secondaryWeapon.ShootDirection(direction, 0f);
                    bullet.SetTargetsId(1);
                    this.m_secondaryWeapon.SetPosition(this.m_boneWeaponRight.position.x, base.GetLinealY(this.m_boneWeaponRight.position.y), this.m_boneWeaponRight.position.z);
                    direction = base.m_player.position - this.m_position;
                    direction.x = 0f;
                    bullet = this.m_secondaryWeapon.ShootDirection(direction, 0f);
                    bullet.SetTargetsId(1);
                    this.m_events.ScheduleEvent(0x69, this.m_bossData.dualShootTime, new object[0]);
                    return;

                case 0x69:
                    this.SetStateAction(8);
                    return;

                case 0x6c:
                    base.m_stateRangeCollision = 4;
                    if (this.m_fightLevel == 1)
                    {
                        this.SetStateAction(10);
                        this.m_events.ScheduleEvent(110, 4000f, new object[0]);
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
                        AudioManager.instance.PlaySound("snd_bighero6_enemy_defeat", 2);
                        base.SetActorClip(base.m_skinPath + "_defeat");
                        base.AddState(7, this.m_data.animBase + "_defeat", 0, false);
                        this.GotoState(7);
                        this.m_events.ScheduleEvent(110, this.m_clip.animation[this.m_animations[this.m_state].animation].length * 1000f, new object[0]);
                    }
                    return;

                case 0x6d:
                    this.SetStateAction(1);
                    return;

                case 110:
                    base.m_game.level.OnBossDefeatedCompleted();
                    this.isAwaitingDeletion = true;
                    return;

                case 0x6f:
                    AudioManager.instance.PlaySoundRandomly(new string[] { "vo_bh6_honeylemon_amazing", "vo_bh6_fred_howcool", "vo_bh6_hiro_yes", "vo_bighero6_minigame_miss2" });
                    return;

                case 0x71:
                    AudioManager.instance.StopSound("snd_bh6_boss_laser_buildup");
                    shootBeamFx = SApplication.Instantiate(FX_SHOOT_BEAM, this.m_boneTargetCentral.position);
                    shootBeamFx.transform.parent = this.m_boneTargetCentral;
                    this.m_effectBeam = SApplication.Instantiate(FX_BEAM, this.m_boneTargetCentral.position);
                    this.m_effectBeam.transform.rotation = Quaternion.Euler(new Vector3(-15f, 45f, 0f));
                    this.m_effectBeam.transform.parent = this.m_boneTargetCentral;
                    this.m_events.ScheduleEvent(0x72, this.m_bossData.beamLeftPause, new object[0]);
                    AudioManager.instance.PlaySound("snd_bh6_boss_laser_sustain", 2);
                    return;

                case 0x72:
                    this.m_currentBeamAngle = this.m_effectBeam.transform.rotation.eulerAngles;
                    this.m_initBeamAngle = this.m_currentBeamAngle.y;
                    this.m_currentBeamSpeed = -this.m_bossData.beamSpeed;
                    return;

                case 0x73:
                    this.m_currentBeamAngle = this.m_effectBeam.transform.rotation.eulerAngles;
                    this.m_initBeamAngle = this.m_currentBeamAngle.y;
                    this.m_currentBeamSpeed = this.m_bossData.beamSpeed;
                    return;

                case 0x74:
                    AudioManager.instance.StopSound("snd_bh6_boss_laser_sustain");
                    SApplication.DestroyAndNull(ref this.m_effectBeam);
                    this.SetStateAction(0x10);
                    return;

                case 0x75:
                case 0x77:
                case 0x79:
                    this.m_stateSubAction++;
                    return;

                case 0x76:
                case 120:
                case 0x7a:
                    this.m_stateSubAction = 0;
                    return;

                default:
                    base.OnEvent(idEvent, eventParams);
                    break;
            }
        }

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
                this.SetStateAction(15);
            }
        }

        public override bool OnHit(GameActor abusive, float damage)
        {
            if ((this.m_isCollisionEnabled && this.m_isInCompetition) && (((this.m_state != 0x69) && (this.m_state != 0x67)) && (this.m_state != 0x68)))
            {
                if (abusive != null)
                {
                    bool hitCenter = this.m_boundsTargetCentral.Overlaps(abusive.boundsBodyDepth);
                    bool hitLeft = this.m_boundsTargetLeft.Overlaps(abusive.boundsBodyDepth);
                    bool hitRight = this.m_boundsTargetRight.Overlaps(abusive.boundsBodyDepth);
                    if ((hitCenter || hitLeft) || hitRight)
                    {
                        this.PlayHitEffect(hitCenter ? 0 : (hitLeft ? 1 : 2));
                        if ((hitCenter && (this.m_currentTarget == 0)) || ((hitLeft && (this.m_currentTarget == 1)) || (hitRight && (this.m_currentTarget == 2))))
                        {
                            AudioManager.instance.PlaySound("snd_bh6_boss_hit", 2);
                            float damageFactor = 1f;
                            if (this.m_fxTarget == this.m_fxTargetYellow)
                            {
                                damageFactor = this.m_bossData.factorDamageWrongTarget;
                            }
                            else if (this.m_fxTarget == this.m_fxTargetLightblue)
                            {
                                damageFactor = this.m_bossData.factorDamageWrongTarget;
                                if (abusive.IsType(0x80) && (((FriendPlayer)abusive).GetId() == 0))
                                {
                                    damageFactor = 1f;
                                }
                            }
                            else if (this.m_fxTarget == this.m_fxTargetOrange)
                            {
                                damageFactor = this.m_bossData.factorDamageWrongTarget;
                                if (abusive.IsType(0x10) && ((Bullet)abusive).weaponSource.owner.IsType(0x80))
                                {
                                    damageFactor = 1f;
                                }
                            }
                            this.m_health -= damage * damageFactor;
                            float healthPercent = this.m_health / this.m_data.health;
                            this.m_game.hud.SetBossHealth(healthPercent);
                            if ((this.m_stateAction == 3) || (this.m_stateAction == 0x10))
                            {
                                this.m_countTargetsHit++;
                                if (this.m_countTargetsHit >= this.m_bossData.countWeakTargets)
                                {
                                    this.m_countTargetsHit = 0;
                                    if (this.m_fightLevel == 1)
                                    {
                                        this.SetStateAction((this.m_health <= (this.m_bossData.factorHealthWarning * this.m_data.health)) ? 4 : 5);
                                    }
                                    else
                                    {
                                        this.SetStateAction(6);
                                    }
                                }
                            }
                            if (((this.m_stateAction != 7) && (this.m_stateAction != 8)) && (this.m_stateAction != 12))
                            {
                                if (hitCenter)
                                {
                                    this.GotoState(0x69);
                                }
                                else if (hitLeft)
                                {
                                    this.GotoState(0x67);
                                }
                                else if (hitRight)
                                {
                                    this.GotoState(0x68);
                                }
                            }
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
                                AudioManager.instance.PlaySound("vo_bh6_fred_i_like", 2);
                                this.m_lowHealthVOPlayed = true;
                            }
                        }
                        else
                        {
                            if ((this.m_stateAction == 3) || (this.m_stateAction == 0x10))
                            {
                                this.m_countWrongTargetsHit++;
                                if (this.m_countWrongTargetsHit >= this.m_bossData.countWrongTargets)
                                {
                                    this.m_countWrongTargetsHit = 0;
                                    this.SetStateAction((this.m_fightLevel == 1) ? 4 : 6);
                                }
                            }
                            AudioManager.instance.PlaySound("snd_bh6_boss_shield", 2);
                        }
                    }
                    else
                    {
                        AudioManager.instance.PlaySound("snd_bh6_boss_shield", 2);
                    }
                }
                return true;
            }
            return false;
        }

        public override bool OnContinuousHit(GameActor abusive, float damage)
        {
            if (!this.m_isCollisionEnabled || !this.m_isInCompetition)
            {
                return false;
            }
            if (abusive != null)
            {
                bool hitCenter = this.m_boundsTargetCentral.Overlaps(abusive.boundsBodyDepth);
                bool hitLeft = this.m_boundsTargetLeft.Overlaps(abusive.boundsBodyDepth);
                bool hitRight = this.m_boundsTargetRight.Overlaps(abusive.boundsBodyDepth);
                if ((hitCenter || hitLeft) || hitRight)
                {
                    if (this.m_events.GetRemainingTime(0x7b) == 0f)
                    {
                        this.m_events.ScheduleEvent(0x7b, 500f, new object[0]);
                        this.PlayHitEffect(hitCenter ? 0 : (hitLeft ? 1 : 2));
                    }
                    if ((hitCenter && (this.m_currentTarget == 0)) || ((hitLeft && (this.m_currentTarget == 1)) || (hitRight && (this.m_currentTarget == 2))))
                    {
                        float damageFactor = 1f;
                        if (this.m_fxTarget == this.m_fxTargetYellow)
                        {
                            damageFactor = this.m_bossData.factorDamageWrongTarget;
                            if (abusive.IsType(0x80) && (((FriendPlayer)abusive).GetId() == 1))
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
            return true;
        }

        public void OnCheatDestroy()
        {
            if ((base.m_stateRangeCollision == 2) && (this.m_health > 0f))
            {
                this.m_health = 0f;
                this.m_game.hud.SetBossHealth(0f);
                base.m_isCollisionEnabled = false;
                this.m_events.CancelAllEvents();
                base.CancelHorizontalMovement();
                this.OnDestroy();
            }
        }

        public override void OnDestroy()
        {
            AudioManager.instance.StopSound("snd_bh6_boss_laser_buildup");
            AudioManager.instance.StopSound("snd_bh6_boss_laser_sustain");
            SApplication.DestroyAndNull(ref this.m_effectBeam);
            AudioManager.instance.PlaySound("snd_bh6_boss_die", 2);
            AudioManager.instance.PlaySound("snd_bh6_boss_warning", 2);
            ((LevelEndless)base.m_game.level).DisappearAllObjects();
            base.m_game.level.OnBossDefeated();
            this.m_events.ScheduleEvent(0x6f, AMPLITUDE_BRIDGE, new object[0]);
            this.SetStateAction(9);
            this.CancelTarget();
            this.m_game.AttachFx(ref this.m_fxAlertDefeat, "effects/boss_alert_defeat", this.m_boneBody, false);
            this.m_events.ScheduleEvent(0x6c, 3000f, new object[0]);
        }

        protected override void OnHorizontalMoveCompleted(Movement motion)
        {
            if (this.m_stateAction == 0x10)
            {
                this.GotoState(100);
                this.m_events.ScheduleEvent(0x65, 50f, new object[0]);
            }
            else
            {
                base.OnHorizontalMoveCompleted(motion);
            }
        }

        protected void OnCenterPosition(Movement motion)
        {
            if (motion != null)
            {
                motion.SetAwaitingToDelete(true);
            }
            if (this.m_stateAction == 4)
            {
                this.SetStateAction(7);
            }
            else if (this.m_stateAction == 5)
            {
                this.SetStateAction(8);
            }
            else if (this.m_stateAction == 6)
            {
                float num = this.m_health / this.m_data.health;
                if (num >= 0.75f)
                {
                    this.SetStateAction(13);
                }
                else if (num >= 0.5f)
                {
                    this.SetStateAction(11);
                }
                else if (num >= 0.25f)
                {
                    this.SetStateAction(14);
                }
                else
                {
                    this.SetStateAction(12);
                }
            }
        }

        protected override void OnInitAlignedMoveCompleted(Movement motion)
        {
            this.m_isCollisionEnabled = true;
            base.m_stateRangeCollision = 1;
        }

        public override void UpdateStateRangeCollision(float dt)
        {
            switch (base.m_stateRangeCollision)
            {
                case 1:
                    if (this.m_followPlayerDistance > GameDemo.NEAR_PLAYER_DEPTH)
                    {
                        if ((base.m_position.z - base.m_player.z) <= this.m_followPlayerDistance)
                        {
                            this.z = base.m_player.z + this.m_followPlayerDistance;
                            base.m_stateRangeCollision = 2;
                            this.SetStateAction((this.m_fightLevel == 1) ? 3 : 0x10);
                        }
                        break;
                    }
                    if ((this.m_boundsBodyDepth.y - base.m_player.boundsBodyDepth.yMax) <= GameDemo.NEAR_PLAYER_DEPTH)
                    {
                        base.m_stateRangeCollision = 3;
                        this.m_events.CancelAllEvents();
                    }
                    break;

                case 2:
                    this.z = (base.m_player.z + this.m_followPlayerDistance) + this.m_extraFollowPlayerDistance;
                    break;

                default:
                    base.UpdateStateRangeCollision(dt);
                    break;
            }
        }

        protected void UpdateViewPoint(float dt)
        {
            this.m_currentViewPoint.y += (((base.m_player.clip.transform.position.y + this.m_offsetPlayerY) - base.m_clip.transform.position.y) - this.m_currentViewPoint.y) * ANGULAR_SPEED * dt;
            this.m_currentViewPoint.z = base.m_player.clip.transform.position.z - base.m_clip.transform.position.z;
            base.m_clip.transform.forward = this.m_currentViewPoint;
        }

        public override void Update(float dt)
        {
            if (this.m_state != 7)
            {
                this.m_boundsTargetCentral.x = this.m_boneTargetCentral.position.x - (this.m_boundsTargetCentral.width * 0.5f);
                this.m_boundsTargetCentral.y = this.m_boneTargetCentral.position.z - (this.m_boundsTargetCentral.height * 0.5f);
                this.m_boundsTargetLeft.x = this.m_boneTargetLeft.position.x - (this.m_boundsTargetLeft.width * 0.5f);
                this.m_boundsTargetLeft.y = this.m_boneTargetLeft.position.z - (this.m_boundsTargetLeft.height * 0.5f);
                this.m_boundsTargetRight.x = this.m_boneTargetRight.position.x - (this.m_boundsTargetRight.width * 0.5f);
                this.m_boundsTargetRight.y = this.m_boneTargetRight.position.z - (this.m_boundsTargetRight.height * 0.5f);
                this.m_boundsCollisionBeam.x = base.m_position.x - ((base.m_position.z - base.m_player.z) * Mathf.Tan(this.m_currentBeamAngle.y * 0.01745329f));
                this.m_boundsCollisionBeam.y = base.m_player.clip.transform.position.z - (this.m_boundsCollisionBeam.height * 0.5f);
            }
            switch (this.m_stateAction)
            {
                case 2:
                    if (base.m_stateRangeCollision == 5)
                    {
                        this.SetSpeed(((this.m_alignedSpeedVector * 2f) * base.m_player.forwardSpeed));
                        base.SetPosition(base.m_position.x, base.m_position.y + (base.m_speedY * dt), base.m_position.z + (base.m_speedZ * dt));
                        if (base.m_position.y < this.m_alignedPositionTarget.y)
                        {
                            this.y = this.m_alignedPositionTarget.y;
                            this.OnInitAlignedMoveCompleted(null);
                            if (this.m_currentRotation.y == 180f)
                            {
                                this.m_events.ScheduleEvent(0x6d, 1000f, new object[0]);
                            }
                        }
                    }
                    else if (base.m_stateRangeCollision == 1)
                    {
                        this.z += base.m_player.forwardSpeed * dt;
                    }
                    if (this.m_currentRotation.y < 180f)
                    {
                        this.m_currentRotation.y += this.m_rotationSpeed * dt;
                        this.m_rotationSpeed += (this.m_bossData.initRotationSpeed * 0.5f) * dt;
                        if (this.m_currentRotation.y > 180f)
                        {
                            this.m_currentRotation.y = 180f;
                            if (this.m_stateRangeCollision == 1)
                            {
                                this.m_events.ScheduleEvent(0x6d, 1000f, new object[0]);
                            }
                            AudioManager.instance.PlaySoundRandomly(new string[] { "vo_bighero6_minigame_correct", "vo_bh6_wasabi_heights", "vo_bh6_fred_underattack" });
                        }
                        this.m_clip.transform.rotation = Quaternion.Euler(this.m_currentRotation);
                    }
                    break;

                case 9:
                case 15:
                    if (this.m_extraFollowPlayerDistance < 0f)
                    {
                        this.m_extraFollowPlayerDistance += (this.m_data.speed * 4f) * dt;
                        if (this.m_extraFollowPlayerDistance > 0f)
                        {
                            this.m_extraFollowPlayerDistance = 0f;
                        }
                    }
                    break;

                case 10:
                    {
                        this.y += (this.m_data.speed * 3f) * dt;
                        break;
                    }
                case 11:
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
                            this.SetStateAction(0x10);
                        }
                        break;
                    }
                    this.m_timeCurrentStateAction -= dt;
                    if (this.m_stateSubAction != 0)
                    {
                        if (this.m_stateSubAction == 1)
                        {
                            this.AddRowHazards(GameDemo.settings.GetDataHazard("metal"), SCommon.GetRandom(this.m_bossData.generateShootersMin, this.m_bossData.generateShootersMax + 1), base.m_position.z - (5f * GameDemo.settings.bonusFactorDistance));
                            this.m_stateSubAction = 2;
                            this.m_events.ScheduleEvent(0x75, 2500f, new object[0]);
                        }
                        else if (this.m_stateSubAction == 3)
                        {
                            this.m_extraFollowPlayerDistance -= (this.m_data.speed * 4f) * dt;
                            if (this.m_extraFollowPlayerDistance <= 0f)
                            {
                                this.m_extraFollowPlayerDistance = 0f;
                                this.m_stateSubAction = 4;
                                this.m_events.ScheduleEvent(0x76, 2000f, new object[0]);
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

                case 12:
                    if ((this.m_effectBeam != null) && (this.m_currentBeamSpeed != 0f))
                    {
                        this.m_currentBeamAngle.y += this.m_currentBeamSpeed * dt;
                        if (this.m_currentBeamSpeed < 0f)
                        {
                            if ((this.m_initBeamAngle - this.m_currentBeamAngle.y) > 90f)
                            {
                                this.m_currentBeamAngle.y = this.m_initBeamAngle - 90f;
                                this.m_currentBeamSpeed = 0f;
                                this.m_events.ScheduleEvent(0x73, this.m_bossData.beamRightPause, new object[0]);
                            }
                        }
                        else if ((this.m_currentBeamAngle.y - this.m_initBeamAngle) > 90f)
                        {
                            this.m_currentBeamAngle.y = this.m_initBeamAngle + 90f;
                            this.m_currentBeamSpeed = 0f;
                            this.m_events.ScheduleEvent(0x74, this.m_bossData.beamEndPause, new object[0]);
                        }
                        this.m_effectBeam.transform.rotation = Quaternion.Euler(this.m_currentBeamAngle);
                        if (this.m_boundsCollisionBeam.Overlaps(base.m_player.boundsBodyDepth))
                        {
                            base.m_player.OnHit(this, this.m_data.damage);
                        }
                    }
                    break;

                case 13:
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
                            this.SetStateAction(0x10);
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
                            this.m_events.ScheduleEvent(0x77, 1800f, new object[0]);
                        }
                        else if (this.m_stateSubAction == 3)
                        {
                            this.m_extraFollowPlayerDistance -= (this.m_data.speed * 7.5f) * dt;
                            if (this.m_extraFollowPlayerDistance <= (-11f * GameDemo.settings.bonusFactorDistance))
                            {
                                this.m_extraFollowPlayerDistance = -11f * GameDemo.settings.bonusFactorDistance;
                                this.m_stateSubAction = 4;
                                this.m_events.ScheduleEvent(120, 2500f, new object[0]);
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

                case 14:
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
                            this.SetStateAction(0x10);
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
                            this.m_events.ScheduleEvent(0x79, 2500f, new object[0]);
                        }
                        else if (this.m_stateSubAction == 3)
                        {
                            this.m_extraFollowPlayerDistance -= (this.m_data.speed * 4.5f) * dt;
                            if (this.m_extraFollowPlayerDistance <= 0f)
                            {
                                this.m_extraFollowPlayerDistance = 0f;
                                this.m_stateSubAction = 4;
                                this.m_events.ScheduleEvent(0x7a, 2000f, new object[0]);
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
            if ((this.m_stateAction != 2) && (this.m_stateAction != 10))
            {
                this.UpdateViewPoint(dt);
            }
            base.Update(dt);
        }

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

        public int fightLevel
        {
            get
            {
                return this.m_fightLevel;
            }
        }
    }
}
