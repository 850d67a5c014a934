/*
 * Base class for XPO objects, marked non-persistent so XPO maps no table for it; it reports
 * whether the object is new in its session and what its key is.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework;

[NonPersistent]
public abstract class AXPersistentBase : XPBaseObject{
    #region Constructors

    public AXPersistentBase(){
    }

    protected override void OnSessionProcessingProcessProcessed(){
        base.OnSessionProcessingProcessProcessed();
    }

    public AXPersistentBase(Session session)
        : base(session){
    }

    protected AXPersistentBase(Session session, XPClassInfo classInfo)
        : base(session, classInfo){
    }

    #endregion Constructors

    #region Properties

    [NonPersistent]
    public bool IsNew => Session.IsNewObject(this);

    /// <summary>
    /// Returns null for an invalidated object instead of asking the session for its key.
    /// </summary>
    public object GetKey(){
        if (IsInvalidated){
            return null;
        } else{
            return Session.GetKeyValue(this);
        }
    }

    #endregion Properties
}
