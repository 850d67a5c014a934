/*
 * Holds the path settings group named "Cesty" for the base class: a document store path, import
 * and export folders, and three Winklasik data locations, each marked with AXSerializable. Only
 * DocumentsPath has a side effect, because its setter copies a changed value into
 * SupervisorCore.DocumentsPath, while the other properties just store what they are given.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System.ComponentModel;

namespace Alvilia.Aplikace
{
    public class NastaveniCest : NastaveniBase
    {
        #region Fields
        /// <summary>
        /// Initial value of the field only; no code here copies it to SupervisorCore, so
        /// SupervisorCore receives a path only once the setter is called with a different value.
        /// </summary>
        private string _DocumentsPath = @"D:\Dokumenty CRM";
        private string? _Importy;
        private string? _Exporty;
        private string? _WinklasikDataPath;
        private string? _WinklasikDataSkladPath;
        private string? _WinklasikSQLAnalysisServicesDatabase;
        #endregion

        #region Constructors
        public NastaveniCest()
            : base("Cesty")
        {
        }
        #endregion

        #region Properties
        [AXSerializable]
        [DisplayName("Cesta k dokumentům")]
        [Description("Cesta k podnikovému uložišti")]
        public string? DocumentsPath
        {
            get => _DocumentsPath;
            set
            {
                // An equal value returns before the copy, so SupervisorCore.DocumentsPath is
                // written only on a real change; assigning the current path again leaves
                // SupervisorCore untouched.
                if (_DocumentsPath == value)
                {
                    return;
                }
                _DocumentsPath = value;
                SupervisorCore.DocumentsPath = value;
            }
        }

        [AXSerializable]
        [DisplayName("Exporty")]
        [Description("Cesta k podnikovému uložišti pro exporty")]
        public string? Exporty
        {
            get => _Exporty;
            set => _Exporty = value;
        }

        [AXSerializable]
        [DisplayName("Importy")]
        [Description(description: "Cesta k podnikovému uložišti pro importy")]
        public string? Importy
        {
            get => _Importy;
            set => _Importy = value;
        }

        [AXSerializable]
        public string? WinklasikDataPath { get => _WinklasikDataPath; set => _WinklasikDataPath = value; }

        [AXSerializable]
        public string? WinklasikDataSkladPath { get => _WinklasikDataSkladPath; set => _WinklasikDataSkladPath = value; }

        [AXSerializable]
        public string? WinklasikSQLAnalysisServicesDatabase { get => _WinklasikSQLAnalysisServicesDatabase; set => _WinklasikSQLAnalysisServicesDatabase = value; }
        #endregion
    }
}
