/*
 * Removes a clicked same-colored group and compacts the board. DesSameColorStar gets the group
 * from StarDataManager, empties those grid cells, starts each star's clear animation, plays combo
 * feedback by group size, then lets stars fall with UpdateUD and closes empty columns with
 * UpdateLR before emitting the score. UpdateUD must run first because its list of fully empty
 * columns drives UpdateLR.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class StarManager : MonoBehaviour
{
    public static StarManager instance;

    private void Awake()
    {

        instance = this;
    }

    public void DesSameColorStar(Star selectStar)
    {
        List<Star> stars = StarDataManager.GetInstance().getBlocksInSameColor(selectStar);
        int scoresum = stars.Count;
        // Groups of one are ignored entirely: nothing is cleared and no score is sent.
        if (stars.Count > 1)
        {
            for (int i = 0; i < stars.Count; i++)
            {
                GameManager.GetInstance().StarList[stars[i].row, stars[i].col] = null;
                stars[i].Clear();
            }
            // Combo tiers by size: 11 or more is tier 2, 8 to 10 tier 1, 6 or 7 tier 0, and 5 or
            // fewer plays nothing.
            if (stars.Count > 10)
            {
                EventBus.GetInstance().Emit("--refresh-des-state--", 2);
                AudioCtrl.GetInstance().PlayComboAudio(2);
            }
            else if (stars.Count > 7)
            {
                AudioCtrl.GetInstance().PlayComboAudio(1);
                EventBus.GetInstance().Emit("--refresh-des-state--", 1);
            }
            else if (stars.Count > 5)
            {
                EventBus.GetInstance().Emit("--refresh-des-state--", 0);
                AudioCtrl.GetInstance().PlayComboAudio(0);
            }

            UpdateLR(UpdateUD());
            EventBus.GetInstance().Emit("--refresh-score--", scoresum);
        }

    }

    public List<int> UpdateUD()
    {
        List<int> nullColumn = new List<int>();
        for (int col = 0; col < GameManager.GetInstance().MAX_COL; col++)
        {
            int rowcount = 0;
            // Scans each column bottom up, counting empties; each star drops by the empties below
            // it. With 5 rows and a column top to bottom [A, -, B, -, -], B moves to row 4 and A
            // to row 3.
            for (int row = GameManager.GetInstance().MAX_ROW - 1; row >= 0; row--)
            {
                Star star = StarDataManager.GetInstance().LookupStar(GameManager.GetInstance().StarList, row, col);
                if (star == null)
                {
                    rowcount++;
                }
                else
                {
                    if (rowcount != 0)
                    {
                        star.row += rowcount;
                        star.SetPos();
                        GameManager.GetInstance().StarList[star.row, col] = star;
                        GameManager.GetInstance().StarList[star.row - rowcount, col] = null;
                    }
                }
            }
            if (rowcount == GameManager.GetInstance().MAX_ROW)
            {
                nullColumn.Add(col);
            }
        }
        return nullColumn;
    }

    public void UpdateLR(List<int> nullColumn)
    {
        // A column moves left by the number of empty columns before it: with columns 1 and 3
        // empty, column 2 goes to 1 and column 4 to 2.
        int nullcount = 0;
        for (int col = 0; col < GameManager.GetInstance().MAX_COL; col++)
        {
            if (nullColumn.Contains(col))
            {
                nullcount++;
                continue;
            }
            else if (nullcount != 0)
            {
                for (int row = GameManager.GetInstance().MAX_ROW - 1; row >= 0; row--)
                {
                    Star star = StarDataManager.GetInstance().LookupStar(GameManager.GetInstance().StarList, row, col);
                    if (star != null)
                    {
                        star.col -= nullcount;
                        star.SetPos();
                        GameManager.GetInstance().StarList[row, star.col] = star;
                        GameManager.GetInstance().StarList[row, star.col + nullcount] = null;
                    }
                }
            }
        }
    }

}
