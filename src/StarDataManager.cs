/*
 * Finds the group of stars joined to a selected star through up, down, left and right neighbors
 * sharing its GameObject tag. getBlocksInSameColor resets the lists and starts a recursive
 * depth-first search: checkFourSides records a star, and each check method bounds-checks one
 * neighbor in GameManager's StarList grid and recurses into it when the tags match. The lists are
 * shared singleton state, so one search must finish before the next starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarDataManager
{

    private static StarDataManager instance;
    //当前块集合  
    public List<Star> currentStarList;
    //  已置空块集合
    public List<Star> cleardStartList;

    public static StarDataManager GetInstance()
    {
        if (instance == null)
        {
            instance = new StarDataManager();
        }
        return instance;
    }

    public List<Star> getBlocksInSameColor(Star selectedBlock)
    {
        currentStarList = new List<Star>();
        cleardStartList = new List<Star>();
        checkFourSides(selectedBlock);
        // The result always holds selectedBlock itself, so a lone star yields a list of one, which
        // StarManager ignores.
        return cleardStartList;
    }

    //检查四周
    void checkFourSides(Star star)
    {
        // cleardStartList doubles as the visited set; without this check two matching neighbors
        // would call each other forever.
        if (isChecked(star))
        {
            //已经检查不用继续
            return;
        }
        currentStarList.Add(star);
        cleardStartList.Add(star);
        checkUp(star);
        checkDown(star);
        checkLeft(star);
        checkRight(star);
    }

    //判断是否已经检查过
    public bool isChecked(Star star)
    {
        if (cleardStartList.Contains(star))
        {
            return true;
        }
        return false;
    }

    //寻找上方
    public void checkUp(Star star)
    {
        //寻找上方
        if (star.row - 1 < 0)
        {
            return;
        }

        // Row 0 is the top row, so the star above sits at row - 1.
        Star aboveItem = GameManager.GetInstance().StarList[star.row - 1, star.col];
        if (aboveItem == null || aboveItem.gameObject.tag != star.gameObject.tag)
        {
            return;
        }
        checkFourSides(aboveItem);
    }


    //寻找下方
    public void checkDown(Star star)
    {
        if (star.row + 1 >= GameManager.GetInstance().MAX_ROW)
        {
            return;
        }

        Star belowItem = GameManager.GetInstance().StarList[star.row + 1, star.col];
        if (belowItem == null || belowItem.gameObject.tag != star.gameObject.tag)
        {
            return;
        }
        checkFourSides(belowItem);
    }

    //寻找左边
    public void checkLeft(Star star)
    {
        if (star.col - 1 < 0)
        {
            return;
        }

        Star leftItem = GameManager.GetInstance().StarList[star.row, star.col - 1];
        if (leftItem == null || leftItem.gameObject.tag != star.gameObject.tag)
        {
            return;
        }
        checkFourSides(leftItem);
    }

    //寻找右边
    public void checkRight(Star star)
    {
        if ((star.col + 1) >= GameManager.GetInstance().MAX_COL)
        {
            return;
        }

        Star rightItem = GameManager.GetInstance().StarList[star.row, star.col + 1];
        if (rightItem == null || rightItem.gameObject.tag != star.gameObject.tag)
        {
            return;
        }
        checkFourSides(rightItem);
    }

    /// <summary>
    /// 查找某一行列
    /// </summary>
    /// <param name="stars"></param>
    /// <param name="row"></param>
    /// <param name="col"></param>
    /// <returns></returns>
    public Star LookupStar(Star[,] stars, int row, int col)
    {
        // There is no bounds check here; row and col must already lie inside the array.
        if (stars[row, col] != null)
        {
            return stars[row, col];
        }
        return null;
    }
}
