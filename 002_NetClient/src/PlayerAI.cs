/*
 * Player AI that lazily casts and caches its actor as Player, zeroes TrrigerInterval on init and
 * does nothing on each trigger.
 */
using UnityEngine;

public class PlayerAI : ActorAI
{ 
	public Player PlayerObj
	{
		
		get
		{ 
			if( playerCache == null  )
			{
				playerCache =  Actor as Player;
			}
			return playerCache;
		}
	}
	
	
	protected override void OnInit()
	{
		base.OnInit();
		TrrigerInterval = 0.0f;//强制不睡觉～        
	}
	
	protected override void OnStart()
	{
		base.OnStart();
	}
	
	protected override void OnAITrriger(float deltaTime)
	{

	}
	
    private Player playerCache;
};
