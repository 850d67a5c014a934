/*
 * Loads persistent objects of one class into a single collection and reports when that collection
 * is replaced. ClassType selects the class, and ClassInfo resolves it through the Session; Nacti,
 * CreateCollection and CreateObject all depend on it. Each load disposes the previous collection
 * and assigns a new one through CollectionBase, which raises DataChanged. Prerusit and Ulozit are
 * thin wrappers over Reload and Save(true).
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

using DevExpress.Xpo.Metadata;
using Torravio.Framework.Application;
using System.Xml.Serialization;
using System.Linq.Expressions;
using DevExpress.Xpo.Metadata.Helpers;

namespace Torravio.Framework.Business
{
    public class AXBusinessObject : AXSpace   
    {
        public enum StavDokladuEnum { Poridit,Opravit,Zobrazit }
   
        private Type _ClassType;
        private DevExpress.Xpo.XPBaseCollection _CollectionBase;
        private StavDokladuEnum _Stav;


        public AXBusinessObject(Session session, Type classType) : base(session)
        {
            ClassType = classType;
        }

        /// <summary>
        /// Assigns Session again after the base constructor has received it; ClassType stays null
        /// until it is set.
        /// </summary>
        public AXBusinessObject(Session session) : base(session)
        {
            Session = session;
        }

        public AXBusinessObject()
        {
        }


        /// <summary>
        /// Only calls Reload; CollectionBase is left as it is.
        /// </summary>
        public void Prerusit()
        {
            Reload();



        }
        
        public virtual bool Ulozit()
        {
            return Save(true);
        }

        public StavDokladuEnum Stav
        {
             get { return _Stav; }
             set { _Stav = value; }
        }

        public virtual XPClassInfo ClassInfo
        {
            get
            {
                return Session.GetClassInfo(ClassType);
            }

        }
        public Type ClassType
        {
            get
            {
                return _ClassType;

            }
            set { _ClassType = value; }
        }

        /// <summary>
        /// Replaces CollectionBase with a collection filtered by op and returns whether it holds
        /// any object; a null op applies no filter.
        /// </summary>
        public virtual bool Nacti(CriteriaOperator op)
        {
            CreateCollection(null,op);

            return CollectionBase.Count > 0;
        }

        /// <summary>
        /// Builds an In criterion on the class's key property, so keys {1, 2} match objects whose
        /// key is 1 or 2. Returns false without loading when ClassInfo is null.
        /// </summary>
        public virtual bool Nacti(System.Collections.IList keys)
        {
            if (ClassInfo != null)
            {

                return Nacti(new InOperator( ClassInfo.KeyProperty.Name, keys));
            }
            return false;

        }

        /// <summary>
        /// Disposes the current collection first, then assigns the new one through CollectionBase
        /// so DataChanged fires. With data, the collection is built with the extra false argument
        /// and given data through BaseAdd, so it holds just that object; op is still set as its
        /// Criteria.
        /// </summary>
        protected void CreateCollection(object data = null, CriteriaOperator op = null)
        {
            if (CollectionBase != null) CollectionBase.Dispose();
            if (data == null)
                CollectionBase = new DevExpress.Xpo.XPCollection(Session, ClassInfo) { Criteria = op };
            else
            {
                var cb = new DevExpress.Xpo.XPCollection(Session,ClassInfo,false) { Criteria = op };
                cb.BaseAdd(data);
                CollectionBase = cb;
            }
        }

        public event EventHandler DataChanged;

        protected virtual void OnDataChanged(object sender, EventArgs e)
        {
            if (DataChanged != null)
                DataChanged(sender, e);
        }

        /// <summary>
        /// The setter ignores assigning the same instance, so DataChanged fires only when the
        /// reference changes, including a change to null.
        /// </summary>
        public DevExpress.Xpo.XPBaseCollection CollectionBase
        {
            get
            {
                return _CollectionBase;
            }
            set
            {
                if (_CollectionBase == value) return;
                _CollectionBase = value;
                OnDataChanged(this, new EventArgs());
            }
        }

        
        public override void OnObjectChanged(object changedObject, IAXObjectChangedEventArgs e)
        {
   
            base.OnObjectChanged(changedObject, e);
        }

        public AXDataObject CreateObject()
        {
            return base.CreateObject(ClassInfo);

        }

        /// <summary>
        /// The collection is disposed only when disposing is true, before the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (_CollectionBase != null) _CollectionBase.Dispose();
            base.Dispose(disposing);
        }
    }
}
