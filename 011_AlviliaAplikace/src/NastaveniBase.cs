/*
 * Base class for named settings objects that the framework serializes: the runtime type name
 * becomes Name, the given text becomes Caption and is what ToString shows, and every instance
 * reports one shared serialization type.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Reflection.Emit;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class NastaveniBase : AXSerializableBase, IAXPersistentSerializable, IAXSerializableBase
    {
        #region Fields

        private IAXSerialization _Serialization;

        #endregion
        #region Constructor

        public NastaveniBase(string nazev) : base(null)
        {
            // Name comes from the runtime type, so each subclass gets its own class name rather
            // than NastaveniBase.
            Name = GetType().Name;
            Caption = nazev;
        }

        #endregion

        #region Virtuals

        public override string ToString()
        {
            return Caption;
        }

        #endregion

        #region IAXPersistentSerializable Members

        public IAXSerialization Serialization
        {
            set { _Serialization = value; }
            get { return _Serialization; }
        }

        #endregion

        #region IAXSerializableBase Members

        /// <summary>
        /// Shared by every subclass, so all settings objects serialize under this one type string;
        /// the instance property below only returns it.
        /// </summary>
        public static string TypSerializace => "NastaveniProgramu";

        public string SerializationType => TypSerializace;

        #endregion
    }
}
