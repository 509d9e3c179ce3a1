/*
 * Picks a weighted random index by drawing a point between zero and the weight sum.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameUtils
{
    public static int Gacha(List<float> table)
    {
        float total = 0;

        foreach (var elem in table)
        {
            total += elem;
        }

        float randomPoint = UnityEngine.Random.Range(0f, total);

        float sum = 0f;

        int gachaIndex = 0;

        for (int i = 0; i < table.Count; i++)
        {
            sum += table[i];
            // The first running total above the point wins: weights 1 and 3 with point 2.5 give
            // sums 1 then 4, so index 1. Empty or all-zero tables fall through to 0.
            if (randomPoint < sum)
            {
                gachaIndex = i;
                break;
            }
        }

        return gachaIndex;
    }
}
