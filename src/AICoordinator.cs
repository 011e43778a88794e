/*
 * Holds three parallel slots of team state (member, leader flag, current target), all cleared by
 * the constructor, plus one command for the whole team.
 */
using UnityEngine;

public class AICoordinator  
{
	private const int teamSize = 3;
	public GameObject[] members = new GameObject[teamSize];
	public bool[] isLeader = new bool[teamSize];
	public AICommand aiCommand = AICommand.AssistLeader;
	public GameObject[] currentTarget = new GameObject[teamSize];
	
	
	// Constructor
	public AICoordinator()
	{
		for (int i = 0; i < teamSize; i ++)
		{
			members[i] = null;
			currentTarget[i] = null;
			isLeader[i] = false;
		}
	}
}
