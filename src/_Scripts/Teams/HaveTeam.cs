/*
 * Holds a serialized team; CopyFrom takes another component's team.
 */
using UnityEngine;

public class HaveTeam : MonoBehaviour
{
    [SerializeField] private Team _team;

    public Team Team => _team;

    public void CopyFrom(HaveTeam other) => _team = other.Team;
}
