/*
 * Menu node stored in a flat list, where each node's children are found by matching ParentOid
 * against its Oid. Every node that should show children must share the same Tree list. Items
 * filters that list and sorts the result by Order, so no nested structure is kept. Task resolves
 * TaskName through SupervisorCore each time it is read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Torravio.Framework
{
    public class AXMenuTree
    {
        public AXMenuTree() { }
        private int _ParentOid;
        private int _Oid;
        private string _ImageName;
        private string _Parameters;
        private string _Caption;
        private string _TaskName;
        private Collection<AXMenuTree> _Items = new Collection<AXMenuTree>();

        public int Oid
        {
            get
            {
                return _Oid;
            }
            set
            {
                _Oid = value;
            }
        }

        public int ParentOid
        {
            get
            {
                return _ParentOid;
            }
            set
            {
                _ParentOid = value;
            }
        }

        public string TaskName
        {
            get
            {
                return _TaskName;
            }
            set
            {
                _TaskName = value;
            }
        }

        public string Caption
        {
            get
            {
                return _Caption;
            }
            set
            {
                _Caption = value;
            }
        }

        /// <summary>
        /// Every read looks the task up again and, when Caption is set, overwrites the returned
        /// task's Caption with the menu caption.
        /// </summary>
        public AXFormTask Task
        {
            get
            {
                var task = SupervisorCore.GetTaskByName(TaskName);
                if (Caption != null && task != null)
                {
                    task.Caption = Caption;
                }
                return task;
            }
        }

        public string Parameters
        {
            get
            {
                return _Parameters;
            }
            set
            {
                _Parameters = value;
            }
        }

        public int Order { get; set; }

        public string ImageName
        {
            get
            {
                return _ImageName;
            }
            set
            {
                _ImageName = value;
            }
        }

        public List<AXMenuTree> Tree { get; set; }

        /// <summary>
        /// Assigns an empty Tree when none is set, so a node with no Tree has no children instead
        /// of throwing.
        /// </summary>
        public IEnumerable<AXMenuTree> Items
        {
            get
            {
                if (Tree == null)
                {
                    Tree = new List<AXMenuTree>();
                }
                // For a node with Oid 5 and entries with ParentOid 5 and Order 2 and 1, the
                // entries come back in the order 1, 2. The result is lazy and reflects Tree when
                // it is enumerated.
                return Tree.Where(x => x.ParentOid == Oid).OrderBy(x => x.Order);
            }
        }
    }
}
