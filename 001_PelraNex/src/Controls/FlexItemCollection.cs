using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Drawing.Design;

namespace PelraNex.Controls
{
    /// <summary>
    /// 菜单项集合。
    /// </summary>
    [Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
    public class FlexItemCollection : BaseItemCollection
    {
        /// <summary>
        /// 添加菜单项。
        /// </summary>
        /// <param name="item"></param>
        public void Add(FlexItem item)
        {
            // Adding an item that is already present does nothing, so it is not listed twice.
            if (!Contains(item))
            {
                List.Add(item);
            }
        }
        /// <summary>
        /// 将菜单项插入到指定位置。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void AddAt(int index, FlexItem item)
        {
            if (!Contains(item))
            {
                // An item that is already present keeps its current position; the insert is
                // ignored.
                List.Insert(index, item);
            }
        }
        /// <summary>
        /// 检查集合中是否含有该菜单项。
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(FlexItem item)
        {
            return List.Contains(item);
        }

        /// <summary>
        ///  查找菜单项的索引。
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(FlexItem item)
        {
            return List.IndexOf(item);
        }

        /// <summary>
        /// 移除标签。
        /// </summary>
        /// <param name="item"></param>
        public void Remove(FlexItem item)
        {
            List.Remove(item);
        }

        /// <summary>
        /// 取得或设置指定位置的菜单项。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public new FlexItem this[int index]
        {
            // Read-only typed indexer that hides the base one. Setting by index is not offered
            // here.
            get
            {
                return (FlexItem)List[index];
            }
        }
    }
}
