/*
 * An integer rectangle given by left, top, width and height, with derived right, bottom and area,
 * a containment test and conversion to a Unity Rect.
 */
using UnityEngine;

namespace EasyLib
{
    public class AtlasRect
    {
        public int left;
        public int top;
        public int width;
        public int height;

        public AtlasRect() { }

        public AtlasRect(int left, int top, int width, int height)
        {
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
        }

        public int right
        {
            get { return left + width; }
        }

        public int bottom
        {
            get { return top + height; }
        }

        public int area
        {
            get { return width * height; }
        }

        /// <summary>
        /// Edges may coincide, so a rect contains itself; (0,0,10,10) contains (2,2,8,8) because 10
        /// &gt;= 10 on both far edges.
        /// </summary>
        public bool Contains(AtlasRect r)
        {
            return left <= r.left && right >= r.right && top <= r.top && bottom >= r.bottom;
        }

        /// <summary>
        /// Uses left as x and top as y without conversion.
        /// </summary>
        public Rect inner
        { get { return new Rect(left, top, width, height); } }

        public Rect outer
        { get { return new Rect(left, top, width, height); } }
    }
}
