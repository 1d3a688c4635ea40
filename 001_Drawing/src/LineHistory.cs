/*
 * Decides whether a recorded stroke of points counts as a valid line for one "bar": the stroke
 * must begin inside one of the start rectangles, stay inside a column running from that start
 * rectangle down to the matching end rectangle, and finish inside that end rectangle. Callers fill
 * PointsHistories, StartAreas and EndAreas, then call Judge, which runs the three private checks
 * in order and stores the matched index in BarIndex. StartAreas and EndAreas are paired by index.
 * Any stroke with LineBroken set fails every check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Drawing
{
    public  class LineHistory
    {
        /// <summary>
        /// 数据点历史
        /// </summary>
        public List<Point> PointsHistories { get; set; }
        /// <summary>
        /// 是否有跳变
        /// </summary>
        public bool LineBroken { get; set; }

        /// <summary>
        /// 第几串
        /// </summary>
        public int BarIndex { get; set; }

        /// <summary>
        /// 绘画区域 
        /// </summary>
        public Rectangle TargetArea { get; set; }

        /// <summary>
        /// 是否进入起始区域
        /// </summary>
        public bool TipOff { get; set; }

        /// <summary>
        /// 起始绘图区域
        /// </summary>
        public Rectangle[] StartAreas { get; set; }

        /// <summary>
        /// 终止绘图区域
        /// </summary>
        public Rectangle[] EndAreas { get; set; }

        /// <summary>
        /// Starts with no points, no break, no matched bar (-1) and TipOff cleared; the area arrays
        /// stay null until assigned.
        /// </summary>
        public LineHistory()
        {
            PointsHistories = new List<Point>();
            LineBroken = false;
            BarIndex = -1;
            TipOff = false;
        }

        /// <summary>
        /// Returns the index of the start area containing the first point, or -1. The loop does not
        /// stop at the first match, so if rectangles overlap, the highest matching index wins.
        /// </summary>
        private int  SearchLineInWhichBar()
        {
            if (PointsHistories == null || PointsHistories.Count == 0 || LineBroken)
                return -1;

            int  index = -1;
           
            if (StartAreas == null || StartAreas.Length == 0)
                return -1;

            for (int i = 0; i < StartAreas.Length; i++)
            {
                if (StartAreas[i].Contains(PointsHistories[0]))
                    index = i;
            }

          
            return index;
        }

        /// <summary>
        /// Needs at least two points, and EndAreas must have an entry at barIndex.
        /// </summary>
        private bool CheckTerminalPointInEndArea(int  barIndex)
        {
            if (PointsHistories == null || PointsHistories.Count< 2 || LineBroken)
                return false;

            

            if (EndAreas[barIndex].Contains(PointsHistories[PointsHistories.Count - 1]))
                return true;

            return false;
        }

        /// <summary>
        /// Builds one column with the start area's X and Width, reaching from the start area's top
        /// to the end area's bottom. For example, start Y=10 and end Y=50, Height=20 give height
        /// 50+20-10+1=61, so Y values 10 through 70 are accepted. The end area's own X range is not
        /// used here.
        /// </summary>
        private bool CheckAllPointsInArea(int  barIndex)
        {
            if (PointsHistories == null || PointsHistories.Count < 2 || LineBroken)
                return false;

            bool flag = true;


            int height = EndAreas[barIndex].Y + EndAreas[barIndex].Height - StartAreas[barIndex].Y+1;
            Rectangle targetArea = new Rectangle(StartAreas[barIndex].X, StartAreas[barIndex].Y, StartAreas[barIndex].Width,height );
           

            foreach (Point point in PointsHistories)
            {
                //判断是否点在指定的区域内。
                if (!targetArea.Contains(point))
                {
                    flag = false;
                    break;
                }
            }

            return flag;
        }

        /// <summary>
        /// 进行判断
        /// </summary>
        public  bool Judge()
        {
            bool flag = false;
            // Judge always overwrites BarIndex, so it is -1 after any stroke that does not begin
            // in a start area.
            BarIndex = SearchLineInWhichBar();
            if (BarIndex == -1)
            {
                flag = false;
            }
            else
            {
                flag = true;
            }

            //是否有点不在区域内。
            if (flag)
            {
                flag = CheckAllPointsInArea(BarIndex);
                if (flag)
                {
                    flag = CheckTerminalPointInEndArea(BarIndex);
                }

            }

            return flag;
        }
    }
}
