/*
 * Holds five integer hero attributes parsed from a comma-separated string, and supports resetting,
 * field-wise addition and linear interpolation between two sets.
 */
using UnityEngine;
using System;

public struct HeroTrainResultData
{
	public int MaxHp;
	public int PhyAtt;
	public int MagicAtt;
	public int PhyDef;
	public int MagicDef;

	/// <summary>
	/// Needs at least five comma-separated integers in field order; extra entries are ignored,
	/// while fewer entries or non-numeric ones throw.
	/// </summary>
	public HeroTrainResultData(string _attrString)
	{
		string[] _strArray = _attrString.Split(',');
		MaxHp       = int.Parse(_strArray[0]);
		PhyAtt      = int.Parse(_strArray[1]);
		MagicAtt    = int.Parse(_strArray[2]);
		PhyDef      = int.Parse(_strArray[3]);
		MagicDef    = int.Parse(_strArray[4]);
	}

	public void Reset()
	{
		MaxHp       = 0;
		PhyAtt      = 0;
		MagicAtt    = 0;
		PhyDef      = 0;
		MagicDef    = 0;
	}

	/// <summary>
	/// Each field is a*(1-t)+b*t truncated toward zero, so MaxHp 100 to 200 at t 0.25 gives 125; t
	/// is not clamped.
	/// </summary>
	public static HeroTrainResultData Lerp(HeroTrainResultData _a, HeroTrainResultData _b, float _t)
	{
		HeroTrainResultData _res;
		_res.MaxHp      = (int)(_a.MaxHp    * (1 - _t) + _b.MaxHp    * _t);
		_res.PhyAtt     = (int)(_a.PhyAtt   * (1 - _t) + _b.PhyAtt   * _t);
		_res.MagicAtt   = (int)(_a.MagicAtt * (1 - _t) + _b.MagicAtt * _t);
		_res.PhyDef     = (int)(_a.PhyDef   * (1 - _t) + _b.PhyDef   * _t);
		_res.MagicDef   = (int)(_a.MagicDef * (1 - _t) + _b.MagicDef * _t);
		return _res;
	}

	public static HeroTrainResultData Zero
	{
		// Returns the default struct value, so every field is zero.
		get { return new HeroTrainResultData(); }
	}

	public static HeroTrainResultData operator + (HeroTrainResultData _a,  HeroTrainResultData _b)
	{
		HeroTrainResultData _res;
		_res.MaxHp      = _a.MaxHp      + _b.MaxHp;
		_res.PhyAtt     = _a.PhyAtt     + _b.PhyAtt;
		_res.MagicAtt   = _a.MagicAtt   + _b.MagicAtt;
		_res.PhyDef     = _a.PhyDef     + _b.PhyDef;
		_res.MagicDef   = _a.MagicDef   + _b.MagicDef;
		return _res;
	}
}
