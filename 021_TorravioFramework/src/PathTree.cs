/*
 * Builds a tree of the reference and collection members reachable from an XPO class along dotted
 * paths. Each node holds a target class info and a member name in Value. AddMember takes the first
 * path segment, finds or creates the child node for it and passes the rest of the path to that
 * child. Shared prefixes merge, so "A.B" and "A.C" give one A node with two children.
 */
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torravio.Framework
{
    public class PathTree
    {
        #region Constructors

        /// <summary>
        /// The root node keeps Value null. A null or blank path leaves it with no children.
        /// </summary>
        public PathTree(XPClassInfo info, string path = null)
        {
            Info = info;
            AddMember(path);
        }


        public XPClassInfo Info;


        public List<PathTree> Members { get; set; } = new List<PathTree>();

        #endregion Constructors

        #region Methods

        public override string ToString()
        {
            return Value;
        }

        #endregion Methods

        #region Properties

        public string Value { get; set; }

        #endregion Properties

        #region Methods

        public void AddMember(string path)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path)) { return; }
                int separatorpos = path.IndexOf('.');
                string firstmember = path;
                if (separatorpos >= 0)
                {
                    firstmember = path.Substring(0, separatorpos);
                }
                var member = Info.FindMember(firstmember);
                if (member == null) { return; }

                // Scalar members end the walk and never become nodes.
                if (!member.IsCollection && member.ReferenceType == null) { return; }
                var subtree = Members.OfType<PathTree>().FirstOrDefault(x => x.Value == firstmember);
                if (subtree == null)
                {
                    // A collection's child uses its element class; a reference's child uses the
                    // referenced class.
                    subtree = new PathTree(member.IsCollection ? member.CollectionElementType : member.ReferenceType) { Value = firstmember };
                    Members.Add(subtree);
                }
                // With no dot, the path ends at this segment.
                if (separatorpos <= 0) { return; }
                if (subtree?.Info == null) { return; }
                List<string> paths = new List<string>();
                string subpath = path.Substring(separatorpos + 1);
                // Only a remainder of exactly "*" expands: "A.*" adds every persistent property of
                // A's class that is a reference or collection. "A.*.B" is looked up as written.
                if (subpath == "*")
                {
                    foreach (var item in subtree.Info.PersistentProperties)
                    {
                        paths.Add(item.Name);
                    }
                }
                else
                {
                    paths.Add(subpath);
                }

                foreach (var item in paths)
                {
                    subtree.AddMember(item);
                }
            }
            catch (Exception e)
            {
                // Errors are logged at High severity and not rethrown, leaving whatever nodes were
                // already added.
                Torravio.Framework.SupervisorCore.LogException(e, LogSeverityEnum.High);
            }
        }







        #endregion Methods
    }
}
