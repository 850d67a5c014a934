using System;
using System.Drawing;

namespace Torravio.Framework
{
    /// <summary>
    /// Acts as the generic base for tasks that produce a T. Name falls back to the type's local
    /// name, Caption falls back to Name, and ToString prefers Caption. The images are looked up
    /// through Supervisor whenever ImageName is set, and otherwise come from whatever was assigned.
    /// Run and RunEx both call the subclass's RunInternal with postponeRunnig set to false.
    /// </summary>
    public abstract class AXTask<T> : IAXaSyncProgressListener, IAXTask
    {
        protected abstract T RunInternal(bool postponeRunnig, params object[] args);

        string _Name;
        public string Name
        {
            get
            {
                // Only null triggers the fallback, so an explicitly assigned empty string is
                // returned as-is.
                if (_Name == null)
                {
                    return GetType().GetLocalName();
                }
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public virtual bool IsActive
        {
            get
            {
                return false;
            }
        }

        public virtual bool HasUserRightToRun
        {
            get
            {
                return true;
            }
        }

        public override string ToString()
        {
            // Caption already falls back to Name when empty, but a whitespace-only caption passes
            // that check. For example, "  " is returned by Caption, but ToString returns Name.
            if (!String.IsNullOrWhiteSpace(Caption))
            {
                return Caption;
            }
            return Name;
        }

        string _Caption;
        public string Caption
        {
            get
            {
                if (string.IsNullOrEmpty(_Caption))
                {
                    return Name;
                }
                return _Caption;
            }
            set
            {
                _Caption = value;
            }
        }

        public string Description { get; set; }

        public string ImageName { get; set; }

        Image _SmallImage;
        public virtual Image SmallImage
        {
            get
            {
                // When ImageName is set it takes precedence, and any image assigned through the
                // setter is ignored.
                if (ImageName != null)
                {
                    return Supervisor.GetSmallImage(ImageName);
                }
                return _SmallImage;
            }
            set
            {
                _SmallImage = value;
            }
        }

        Image _LargeImage;
        public virtual Image LargeImage
        {
            get
            {
                if (ImageName != null)
                {
                    return Supervisor.GetLargeImage(ImageName);
                }
                return _LargeImage;
            }
            set
            {
                _LargeImage = value;
            }
        }

        public virtual bool DefaultTaskRight
        {
            get
            {
                return true;
            }
        }

        public void Run(params object[] args)
        {
            // Discards the T produced by RunInternal.
            this.RunEx(args);
        }

        public T RunEx(params object[] args)
        {
            return this.RunInternal(false, args);
        }

        public virtual void OnAsyncOperationCompleted(bool canceled)
        {
        }


        /// <summary>
        /// Only stored here; nothing in this class reads or resets it.
        /// </summary>
        public bool IsCancelAsynOperationPending { get; set; }
    }
}
