/*
 * Static helpers that all draw from one shared Random instance: inclusive integer ranges, float
 * ranges, probability hits, random list picks, weighted index choice and in-place shuffling.
 */
using System;
using System.Collections.Generic;

public class RandomUtils
{
    private static Random m_Random = new Random();

    /// <summary>
    /// min到max之间的随机整数(包含max)
    /// </summary>
    public static int GetRandom(int min, int max)
    {
        if (max < min)
        {
            return min;
        }
        // Next excludes its upper bound, so adding one makes max reachable; for example (1, 3)
        // yields 1, 2 or 3.
        return m_Random.Next(min, max + 1);
    }

    /// <summary>
    /// min到max之间的随机数
    /// </summary>
    public static float GetRandom(float min, float max)
    {
        return min + (float)m_Random.NextDouble() * (max - min);
    }

    /// <summary>
    /// 按概率(0-1)命中
    /// </summary>
    public static bool GetRandomHit(float rate)
    {
        // NextDouble lies in [0, 1), so a rate of 0 or below never hits and 1 or above always
        // hits.
        return m_Random.NextDouble() < rate;
    }

    public static T GetRandomElm<T>(List<T> list)
    {
        if (list == null || list.Count <= 0)
        {
            return default(T);
        }
        return list[m_Random.Next(list.Count)];
    }

    /// <summary>
    /// 按权重随机，返回命中的下标，没有可命中的返回-1
    /// </summary>
    public static int GetWeightHit(List<int> weights)
    {
        int total = 0;
        foreach (int w in weights)
        {
            total += Math.Max(w, 0);
        }
        if (total <= 0)
        {
            return -1;
        }
        // Negative weights count as zero; for weights {2, -1, 3}, total 5, a hit of 3 drops to 1,
        // stays 1, then reaches -2, returning index 2.
        int hit = m_Random.Next(total);
        for (int i = 0; i < weights.Count; i++)
        {
            hit -= Math.Max(weights[i], 0);
            if (hit < 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 随机排序
    /// </summary>
    public static void RandomSort<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // j spans 0 to i inclusive, so an element may keep its place, as the Fisher-Yates
            // shuffle requires.
            int j = m_Random.Next(i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
