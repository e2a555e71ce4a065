/*
 * Compares a game entity with a set of others for overlapping bounding circles, measuring how far
 * each pair's radii exceed the distance between their positions.
 */
using System.Collections.Generic;
using UnityEngine;
//------------------------------------------------------------------------
//
//  Name:   EntityFunctionTemplates.cs
//
//  Desc:   this file contains global templates used by all game entities
//
//
//------------------------------------------------------------------------
public class EntityFunctionTemplates
{
	public static void EnforceNonPenetrationContraint(BaseGameEntity entity, IEnumerable<BaseGameEntity> others)
	{
		foreach (BaseGameEntity v in others)
		{
			//make sure we don't check against the individual
			if (v == entity)
			{
				continue;
			}

			//calculate the distance between the positions of the entities
			Vector3 ToEntity = entity.Pos() - v.Pos();
			float DistFromEachOther = ToEntity.magnitude;

			// Radii 0.5 and 0.5 with centres 0.8 apart give an overlap of 0.2; 0 means the circles
			// just touch.
			float AmountOfOverLap = v.BRadius() + entity.BRadius() - DistFromEachOther;

			if (AmountOfOverLap >= 0)
			{
			}

		}//next entity
	}
}
