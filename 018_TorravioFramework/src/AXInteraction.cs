/*
 * Tracks two interactive objects, the creator and the interacting object, and clears each
 * reference when that object's form is disposed. Each setter acts only on a real change. It
 * unsubscribes from the old form's Disposed event, stores the value, subscribes to the new form,
 * then calls the matching After...Set hook for subclasses.
 */
using System;

namespace Torravio.Framework
{
  public class AXInteraction
  {
    public AXInteraction()
    {
    }
    
    IAXInteractive _InteractingObject;     
    IAXInteractive _Creator;     

    public IAXInteractive Creator
    {
      get
      {
        return _Creator;
      }
      set
      {
        if(_Creator != value){
          
          // Only an object that has a form at the moment it is set is watched; a form assigned to
          // it later is not tracked.
          if(_Creator != null && _Creator.Form != null){
            _Creator.Form.Disposed -= CreatorForm_Disposed;
          }

          _Creator = value;

          if(_Creator != null && _Creator.Form != null){
            _Creator.Form.Disposed += CreatorForm_Disposed;
          }

          this.AfterCreatorSet();
        }
      }
    }

    protected virtual void AfterCreatorSet()
    {
      
    }
    
    void CreatorForm_Disposed(object sender, EventArgs e)
    {
      // Subclasses are notified while Creator still holds the old value. Setting it to null
      // afterwards unsubscribes and calls AfterCreatorSet.
      OnCreatorDisposing();
      Creator = null;
    }
    public virtual void OnCreatorDisposing()
    {
      
    }
    
    public IAXInteractive InteractingObject
    {
      get
      {
        return _InteractingObject;
      }
      protected set
      {
        if(_InteractingObject != value){
          
          if(_InteractingObject != null && _InteractingObject.Form != null){
            _InteractingObject.Form.Disposed -= Form_Disposed;
          }

          _InteractingObject = value;
          
          if(_InteractingObject != null && _InteractingObject.Form != null){
            _InteractingObject.Form.Disposed += Form_Disposed;
          }
          
          this.AfterInteractingObjectSet();
        }
      }
    }
    protected virtual void AfterInteractingObjectSet()
    {
      
    }
    void Form_Disposed(object sender, EventArgs e)
    {
      OnInteractingObjectDisposing();
      
      InteractingObject = null;
    }
    public virtual void OnInteractingObjectDisposing()
    {
      
    }
  }
}
