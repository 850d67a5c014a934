/*
 * Adds a non-persistent XPO member to a class at runtime, describing one side of an association
 * with another class. The constructor finds the class info of the target type and picks a matching
 * member on it. Only if one is found does it give both members the same AssociationAttribute and
 * give this member caption and visibility attributes. Writes and change tracking do nothing here,
 * and subclasses supply the value read.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torravio.Framework
{
    public abstract class AssociationInfo : XPMemberInfo
    {

        private string _Name;
        public string AssociationName { get; }

        #region Constructors

        public AssociationInfo(XPClassInfo owner, Type datatype, string name, string caption, string associationName, string associationMemberName = null) : base(owner, true)
        {
            var ci = owner.Dictionary.GetClassInfo(datatype);
            // With no associationMemberName, the first public own member whose type is exactly the
            // owner's class is taken; otherwise the name must match. A type without class info
            // gives null.
            var internalmember = ci?.OwnMembers.FirstOrDefault(x => associationMemberName == null ? x.IsPublic && x.MemberType == owner.ClassType : x.Name == associationMemberName)
                ;

            // When nothing matches, no attributes are added and AssociationName and Name stay
            // null.
            if (internalmember != null)
            {
                AssociationName = associationName;
                AssociationAttribute association = new AssociationAttribute(associationName, datatype);
                AddAttribute(new AXBindableAttribute(caption));
                AddAttribute(association);
                AddAttribute(new MemberDesignTimeVisibilityAttribute(true));
                AddAttribute(new System.ComponentModel.BrowsableAttribute(true));
                _Name = name;
                // The one attribute instance on both members binds them under the same association
                // name.
                internalmember.AddAttribute(association);
            }
        }

        #endregion Constructors

        #region Properties

        public override string Name => _Name;

        #endregion Properties

        #region Properties

        /// <summary>
        /// Reporting false marks the member as not stored in the database.
        /// </summary>
        protected override bool CanPersist => false;

        #endregion Properties

        #region Methods

        /// <summary>
        /// No change tracking: the member never reports itself modified and has no old value.
        /// </summary>
        public override bool GetModified(object theObject)
        {
            return false;
        }

        public override object GetOldValue(object theObject)
        {
            return null;
        }

        public override void ResetModified(object theObject)
        {
        }

        public override void SetModified(object theObject, object oldValue)
        {
        }

        public override void SetValue(object theObject, object theValue)
        {
        }

        #endregion Methods

        public override bool IsPublic => true;
    }
}
