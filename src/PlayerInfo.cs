/*
 * Holds one player's name, Photon actor number, team and match stats. MatchHandler builds these
 * from event arrays and recomputes point from the other stats. The constructor takes capture
 * before touch, matching the event layout.
 */
using ExitGames.Client.Photon;
using UnityEngine;

[System.Serializable]
public class PlayerInfo
{
    public string name;
    public int capture;
    public int actor;
    public int touch;
    public int busted;
    public int point;
    public int team;
    public int freeHostage;
    public int orb;
    public int idpv;

    public PlayerInfo(string _name,int _actor,int _capture,int _touch,int _busted,int _point, int _team,int _freeHostage,int _orb,int _idPV)
    {
        this.name = _name;
        this.actor = _actor;
        this.capture = _capture;
        this.touch = _touch;
        this.busted = _busted;
        this.freeHostage = _freeHostage;
        this.orb = _orb;
        this.point = _point;
        this.team = _team;
        this.idpv = _idPV;
    }
}
