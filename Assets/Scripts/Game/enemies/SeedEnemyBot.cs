/*
 * Spawns an EnemyBot placed relative to the player rather than at the seed's own x. The seed's
 * column picks the side: below HALF_PAGE_COLUMNS it spawns on the left, otherwise on the right.
 */
using UnityEngine;
using Obnotia.Core;
using Obnotia.Utils;
using Game.armory;
using Game;
using Game.enemies;

namespace Game.enemies
{
	public class SeedEnemyBot : SeedEnemy
	{
		public SeedEnemyBot(GameDemo game, PlayerEndless player, float x, float y, float z,DataHazard data):base(game,player,x,y,z,data)
		{
			m_typeActor = GameDemo.TYPE_OBJ_ENEMY;
		}
		
		public override GameActor Instantiate()
		{
			Vector3 pos = m_position;
			int factorLeft = (m_column<ObjectsGenerator.HALF_PAGE_COLUMNS?-1:1);
			if( m_column < ObjectsGenerator.HALF_PAGE_COLUMNS)
				factorLeft = -1;
			// On a roll of 90 or more the bot appears 10 units behind the player and 20 to the
			// side. Otherwise it appears 60 to the side at the seed's z. All offsets are scaled by
			// bonusFactorDistance.
			int luckDice = SCommon.GetRandom(0,100);
			if( luckDice >= 90)
			{
			   	pos.z = m_game.level.player.z - 10 * GameDemo.settings.bonusFactorDistance;
				pos.x = m_game.level.player.x + factorLeft * 20 * GameDemo.settings.bonusFactorDistance;
			}
			else
			{
				pos.x = m_game.level.player.x + factorLeft * 60 * GameDemo.settings.bonusFactorDistance;
			}
			EnemyBot actor = new EnemyBot(m_game,m_player,pos.x,pos.y,pos.z,m_data);
			SetInstanceProperties(actor);
			
			// Aligned movement is set up from the seed's original position, not from the adjusted
			// spawn point.
			actor.SetInitAlignedMovement(m_position);
			
			return actor;
		}
		
	}
}
