/*
 * A plain menu entry that pairs a title and an icon with a target Type. It raises no change
 * events.
 */
using System;

namespace RenlaLor.Models
{
    public class MenuPageItem
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
    }
}
