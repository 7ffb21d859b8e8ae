/*
 * The physics layers of a battle, one method each, so that every script asks for a layer by what
 * lives on it: ground and flying creeps, towers, heroes (AI, flying, under the player's control),
 * the heroes' move target, the terrain and ground that taps land on, and the layers of effects and
 * interface that cameras cull.
 */
using UnityEngine;

public class LayerManager {
	public static int LayerCreep(){ return 8; }
	public static int LayerCreepF(){ return 9; }
	public static int LayerTower(){ return 10; }
	public static int LayerHero(){ return 11; }
	public static int LayerHeroF(){ return 12; }
	public static int LayerHeroUserControl(){ return 13; }
	public static int LayerHeroMoveTarget(){ return 14; }
	public static int LayerTerrain(){ return 15; }
	public static int LayerGround(){ return 16; }
	public static int LayerMisc(){ return 17; }
	public static int LayerMiscUIOverlay(){ return 18; }
	public static int LayerNGUI(){ return 19; }
	public static int LayerOverlay(){ return 20; }
}
