/*
 * Holds serializable data for one hero slot: character, group, type, hero and deck indices, and
 * grade. Null() builds one with no hero and -1 for group and both indices.
 */
using UnityEngine;

[System.Serializable]
public struct HeroBundle
{
    public GO_Character hero;
    public int group;
    public HeroType Types;
    public int HeroIdx;
    public int	DeckIdx;
    public HeroGrade Grade;

    public HeroBundle(GO_Character _hero,int _group,HeroType _Types,int _heroIdx = 0,int _DeckIdx = 0,HeroGrade _Grade = HeroGrade.Normal)
    {
	hero	= _hero;
	group	= _group;
	Types	= _Types;
	HeroIdx	= _heroIdx;
	DeckIdx = _DeckIdx;
	Grade	= _Grade;
    }

    public static HeroBundle Null()
    {
	return new HeroBundle(null, -1, HeroType.Hero, -1, -1, HeroGrade.Normal);
    }
}
