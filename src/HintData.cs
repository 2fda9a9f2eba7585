/*
 * Hands out localized hints in random order without repeats, refilling and reshuffling the pool
 * once every hint has been given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HintData : MonoBehaviourSingletonPersistent<HintData> 
{
	private static string TID_PREFIX = "TID_HINT_";
    
    [SerializeField]
    private int firstTidNumber;

    [SerializeField]
    private int lastTidNumber;

    private List<string> m_HintTids;
    private List<string> m_UsedTids;

	private void Start()
    {
		m_HintTids = new List<string>();
		m_UsedTids = new List<string>();
		
		Reset();
    }

    public string GetNextHint()
    {
        // Refills an exhausted pool; if lastTidNumber is below firstTidNumber the pool stays empty
        // and the lookup below fails.
        if (m_HintTids.Count == 0)
        {
            Reset();
        }

        int index = UnityEngine.Random.Range(0, m_HintTids.Count);
        string tid = m_HintTids[index];
        m_HintTids.RemoveAt(index);
		
        return TextData.GetText(tid);
    }

    private void Reset()
    {
        m_HintTids.Clear();
        m_UsedTids.Clear();

		for (int i = firstTidNumber; i <= lastTidNumber; i++)
        {
            string s = string.Empty;
			
            // Pads to two digits, so 7 becomes TID_HINT_07 and 12 stays TID_HINT_12.
            if (i < 10)
			{
				s += "0";
			}
			
			s += i.ToString();
            string t = TID_PREFIX + s;

            m_HintTids.Add(t);
        }
		
        Shuffle(m_HintTids);
    }

    private void Shuffle(List<string> list)
    {
        // Fisher-Yates: each slot swaps with a random slot at or after it.
        for (int i = 0; i < list.Count; i++)
        {
            string tid = list[i];
			
            int r = UnityEngine.Random.Range(i, list.Count);
			
            list[i] = list[r];
            list[r] = tid;
        }
    }
}
