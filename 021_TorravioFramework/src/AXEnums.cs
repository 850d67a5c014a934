namespace Torravio.Framework;

public enum AXDefaultOperatorEnum
{
    Default = 0,
    Equals = 1,
    StartsWith = 2,
    Contains = 3,
    Less = 4,
    LessOrEqual = 5,
    Greater = 6,
    GreaterOrEqual = 7,
}

public enum AXOperationIdempotency
{
    NonIdempotent = 0,
    Idempotent = 1,
}

/// <summary>
/// Values are powers of two so reasons can be combined as flags; All is 127, every flag from
/// Created to Saved.
/// </summary>
public enum IAXObjectChangedReasonEnum
{
    None = 0,
    Created = 1,
    Loaded = 2,
    Updated = 4,
    PropertyChanged = 8,
    Validation = 16,
    Deleted = 32,
    Saved = 64,
    All = 127,

    // Names the framework's forms and components use for the same reasons.
    Changed = PropertyChanged,
    State = PropertyChanged,
    Assigned = PropertyChanged,
    Other = Updated,
    LayoutChanged = Updated,
    SetPropertySuccesfull = PropertyChanged,
    Initialized = Loaded,
    AfterLoaded = Loaded,
    ObjectAdded = Created,
    Reset = Saved,
    ModificationReset = Saved,

    // Names the business rules use for the same reasons.
    Nic = None,
    Count = None,
    New = Created,
    NewObject = Created,
    NewObjectCreated = Created,
    ObjectCreated = Created,
    Create = Created,
    Creating = Created,
    AfterCreate = Created,
    AfterCreated = Created,
    Construct = Created,
    Inserted = Created,
    Load = Loaded,
    AfterLoad = Loaded,
    Loading = Loaded,
    ObjectLoad = Loaded,
    ObjectLoaded = Loaded,
    DataLoaded = Loaded,
    LoadCompleted = Loaded,
    LoadingCompleted = Loaded,
    FinishedDataLoading = Loaded,
    AfterReadFromDB = Loaded,
    Initializing = Loaded,
    PostInitialization = Loaded,
    BecomeEditable = Updated,
    Refresh = Updated,
    RefreshedObjects = Updated,
    Property = PropertyChanged,
    PropertyChange = PropertyChanged,
    PropertyValueChanged = PropertyChanged,
    ValueChanged = PropertyChanged,
    MemberChanged = PropertyChanged,
    MemberModified = PropertyChanged,
    Change = PropertyChanged,
    Zmena = PropertyChanged,
    OnPropertyChange = PropertyChanged,
    ObjectPropertyChanged = PropertyChanged,
    AfterPropertyChanged = PropertyChanged,
    AfterSetPropertyValue = PropertyChanged,
    AfterApplyMemberValue = PropertyChanged,
    NewValueSet = PropertyChanged,
    PropertyWritten = PropertyChanged,
    PropertyUpdated = PropertyChanged,
    PROPERTYASSIGNED = PropertyChanged,
    PeristentProperty = PropertyChanged,
    Setter = PropertyChanged,
    Setting = PropertyChanged,
    EditValue = PropertyChanged,
    DataValue = PropertyChanged,
    DataChanged = PropertyChanged,
    LocalChanged = PropertyChanged,
    ManualChange = PropertyChanged,
    NaChanged = PropertyChanged,
    NaPostSetMemberValue = PropertyChanged,
    UpdateOfData = PropertyChanged,
    ContainerAfterMarkChanged = PropertyChanged,
    ChangeCompleted = PropertyChanged,
    OnPropertyChangeCompleted = PropertyChanged,
    FinishedDataChange = PropertyChanged,
    PropertyEndEdit = PropertyChanged,
    EditEnd = PropertyChanged,
    EndEditChild = PropertyChanged,
    Validate = Validation,
    Validating = Validation,
    Validated = Validation,
    Validace = Validation,
    VALIDATE = Validation,
    ValidateObject = Validation,
    ValidateInstance = Validation,
    ValidateProperties = Validation,
    ValidationRequest = Validation,
    ValidationCheck = Validation,
    UserValidation = Validation,
    ObjectValidate = Validation,
    ObjectValidation = Validation,
    DataValidation = Validation,
    DocumentValidating = Validation,
    FinalValidation = Validation,
    RulesValidation = Validation,
    PostValidationCheck = Validation,
    AfterValidation = Validation,
    IsValidRequest = Validation,
    Check = Validation,
    CheckProperties = Validation,
    Delete = Deleted,
    Deleting = Deleted,
    DeletedObject = Deleted,
    ObjectDeleted = Deleted,
    OnDeleting = Deleted,
    BeforeDeleting = Deleted,
    AfterDeleted = Deleted,
    AsyncDeleted = Deleted,
    Removed = Deleted,
    AfterSave = Saved,
    DataSaved = Saved,
    DocumentSaved = Saved,
    SaveProcessedOk = Saved,
    OnDataSetted = Saved,
    Committed = Saved,
    AfterCommit = Saved,
    TransactionCommitted = Saved,
}

public enum LogSeverityEnum
{
    /// <summary>
    /// Ordered so higher numbers mean more severe; None sits far below Low.
    /// </summary>
    None = -99,
    Low = -1,
    Normal = 0,
    High = 1,
    Critical = 99,

    // Names the callers use for the same severities.
    Nic = None,
    Debug = Low,
    Hint = Low,
    Info = Low,
    Information = Low,
    Informational = Low,
    Informace = Low,
    BasicInfo = Low,
    Notice = Low,
    Event = Low,
    Zprava = Low,
    Default = Normal,
    Regular = Normal,
    Normalni = Normal,
    Warning = Normal,
    BusinessProcessWarning = Normal,
    MessageBox = Normal,
    Error = High,
    error = High,
    Chyba = High,
    Bug = High,
    Vysoka = High,
    Vysoká = High,
    Important = High,
    SysVys = High,
    ActivationException = High,
    CoreClientExtension = High,
    CRITICAL = Critical,
    Kriticka = Critical,
    Kriticke = Critical,
    Urgent = Critical,
}

/// <summary>
/// Before is negative and After positive, so sorting by value runs Before groups ahead of After
/// groups.
/// </summary>
public enum SavingGroupOrderEnum
{
    Default = 0,
    Before = -1,
    After = 1,
    /// <summary>Saved in the last group, after the others (After is the last order).</summary>
    Last = After,
    NastavSavingGroupOrderLast = Last,
}

public delegate void IAXObjectChangedHandler(object sender, IAXObjectChangedEventArgs e);

