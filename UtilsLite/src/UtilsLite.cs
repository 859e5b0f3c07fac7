/*
 * Declares the library's shared contracts across many namespaces: interfaces for clocks, results,
 * validation, collections, diagnostics, messaging, MVVM binding, threading, serialization and
 * wizards, plus the enums they use. Nothing here has a body, so behaviour comes from the
 * implementing classes. The contracts lean on each other: results build on IResult, mocks on
 * IClock, messages on this namespace's ICloneable, and engines on IEngine. Many members return
 * Option, ObservableProperty or SettableOnce wrappers instead of bare values.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using UtilsLite.IO;
using UtilsLite.Threading;
using UtilsLite.Collections;
using System.Collections;

namespace UtilsLite
{
    /// <summary>
    /// Covariant in TEvent, so an IAsyncEvent of a derived event type can stand where one of a base
    /// type is expected. Subscribers receive a sender object and the event, and return a Task.
    /// </summary>
    public interface IAsyncEvent<out TEvent>
    {
        void Register(Func<object, TEvent, Task> subscriber);

        void Unregister(Func<object, TEvent, Task> subscriber);
    }

    /// <summary>
    /// Offers both a UTC and a local reading. Code that reads time through this interface can be
    /// given a MockClock, which IMockClock ties to this contract.
    /// </summary>
    public interface IClock
    {
        DateTime UtcNow { get; }
        DateTime Now { get; }
    }

    /// <summary>
    /// A separate interface from System.ICloneable. Inside the UtilsLite namespaces the bare name
    /// ICloneable resolves here first, so IQueueableMessage below extends this one.
    /// </summary>
    public interface ICloneable
    {
        object Clone();
    }

    public interface IEnumMapping
    {
        /// <summary>
        /// Returns the names as strings, so a caller can list the gaps in a mapping without
        /// throwing.
        /// </summary>
        IList<string> MissingMappings();
        Type Source { get; }
        Type Destination { get; }

        /// <summary>
        /// Works on literal names as strings, turning one Source literal into a Destination
        /// literal.
        /// </summary>
        string LiteralFor(string sourceLiteral);
    }

    public interface IFreezableObj
    {
        bool IsFrozen { get; }

        /// <summary>
        /// Returns IFreezableObj rather than void, so a freeze can be chained or assigned in one
        /// expression.
        /// </summary>
        IFreezableObj Freeze();
    }

    public interface IHistoricValue
    {
        DateTime Timestamp { get; }
        object Value { get; }
    }

    /// <summary>
    /// Does not extend the non-generic IHistoricValue, so a type that wants both must implement
    /// each separately.
    /// </summary>
    public interface IHistoricValue<T>
    {
        DateTime Timestamp { get; }
        T Value { get; }
    }

    public interface IMockClock : IClock
    {
        /// <summary>
        /// Returns this instance in order enable fluent style
        /// </summary>
        MockClock WithUtcNow(DateTime utcNow);

        /// <summary>
        /// Returns this instance in order enable fluent style
        /// </summary>
        MockClock Adjust(TimeSpan timeSpan);
    }

    public interface IOption
    {
        /// <summary>
        /// Exposes only IsDefined, so code can test any option for a value without knowing its type
        /// argument.
        /// </summary>
        bool IsDefined { get; }
    }

    public interface IPrintableTreeElement
    {
        string Text { get; }
        /// <summary>
        /// Children are of the same interface type, so a tree of any depth is described by nesting.
        /// </summary>
        IEnumerable<IPrintableTreeElement> Children { get; }
    }

    public interface IResult
    {
        bool Success { get; }
    }

    /// <summary>
    /// Unlike IResult, these members have setters, so failure details can be attached after the
    /// result exists.
    /// </summary>
    public interface IResultInfo : IResult
    {
        string FailureId { get; set; }
        PropertyBag Extras { get; set; }
    }

    /// <summary>
    /// Covariant in both type parameters, which is legal only because TResult and TFailure appear
    /// solely as getter types.
    /// </summary>
    public interface IResultInfo<out TResult, out TFailure> : IResultInfo
    {
        TResult Result { get; }
        TFailure FailureReason { get; }
    }

    public interface ISanityCheckable
    {
        void SanityCheck();
    }

    public interface ITimeZone
    {
        TimeSpan GetUtcOffset(DateTime dateTime);

        bool IsDaylightSavingTime(DateTime dateTime);

        DateTime ToLocalTime(DateTime utcTime);
        TimeSpan BaseUtcOffset { get; }
        bool SupportsDaylightSavingTime { get; }

        /// <summary>
        /// One overload converts a single local time. This one converts a whole local period given
        /// as a Range&lt;DateTime&gt;.
        /// </summary>
        Range<DateTime> ToUniversalTime(Range<DateTime> localPeriod);
        DateTime ToUniversalTime(DateTime localTime);
        string Id { get; }
    }

    public interface IValidatable
    {
        void Validate();
    }

    public interface IValidatorResult<out TError>
    {
        bool IsValid { get; }
        IEnumerable<TError> Errors { get; }
    }

    /// <summary>
    /// Contravariant in TObj and covariant in TError. A validator for a base type can therefore
    /// serve a derived type and report a more general error type.
    /// </summary>
    public interface IValidator<in TObj, out TError>
    {
        IValidatorResult<TError> Validate(TObj obj);
    }

    /// <summary>
    /// Values start at 1, so the default value 0 matches none of the named occurrences.
    /// </summary>
    public enum eDayOfWeekOccurrence : byte
    {
        First = 0x1,
        Second = 0x2,
        Third = 0x3,
        Fourth = 0x4,
        /// <summary>
        /// Last is its own value, 5, the next one after Fourth. It is not a numeric position in the
        /// month.
        /// </summary>
        Last = 0x5
    }

    public enum eRoundMode
    {
        /// <summary>
        /// Nearest is 0, so a default-initialized eRoundMode means Nearest.
        /// </summary>
        Nearest = 0,
        Floor = 1,
        Ceiling = 2,
        Truncate = 3,
    }
}

namespace UtilsLite.Collections
{
    public interface IConcurrentMapFactory
    {
        /// <summary>
        /// The method itself is generic, so one factory instance can create maps for any key and
        /// value types.
        /// </summary>
        IConcurrentMap<TKey, TValue> Create<TKey, TValue>();
    }

    public interface IConcurrentMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        /// <summary>
        /// Hands back an Option&lt;TValue&gt; rather than a bare value, so an absent key is
        /// reported without throwing.
        /// </summary>
        Option<TValue> Get(TKey key);

        bool TryAdd(TKey key, TValue value);

        void Clear();

        bool TryRemove(TKey key);

        /// <summary>
        /// Returns nothing, unlike TryAdd and TryRemove, which report through a bool whether they
        /// changed the map.
        /// </summary>
        void AddOrUpdate(TKey key, TValue value);
    }

    /// <summary>
    /// T is limited to reference types, matching the class constraint on IHierarchyElement.
    /// </summary>
    public interface IHierarchyBrowser<T> where T : class
    {
        IEnumerable<T> Roots();

        IEnumerable<T> Children(T parent);

        IEnumerable<T> Descendants(T parent);

        bool IsLeaf(T element);

        bool HasChildren(T element);

        T RootOf(T element);
    }

    public interface IHierarchyElement<out T> where T : class
    {
        T Parent { get; }
        /// <summary>
        /// Self gives the element typed as T, alongside its Parent of the same type.
        /// </summary>
        T Self { get; }
    }

    /// <summary>
    /// Timestamps must be comparable so a policy can decide between two versions of the same item.
    /// </summary>
    public interface IMergePolicy<TContent, TId, TTimestam> where TTimestam : IComparable<TTimestam>
    {
        IMergeableItem<TContent, TId, TTimestam> Merge(IMergeableItem<TContent, TId, TTimestam> left,
                                                       IMergeableItem<TContent, TId, TTimestam> right);
    }

    /// <summary>
    /// Deleted lets a merge carry a removal as an item in its own right instead of dropping it.
    /// </summary>
    public interface IMergeableItem<out TContent, out TId, out TTimestam> where TTimestam : IComparable<TTimestam>
    {
        TId Id { get; }
        TTimestam ModifiedOn { get; }
        TContent Content { get; }
        bool Deleted { get; }
    }

    public interface ISyncCollection
    {
        /// <summary>
        /// Exposes an object that callers can lock on to coordinate access to the collection.
        /// </summary>
        object SyncRoot { get; }
    }
}

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Returns an Exception instead of void, so a handler gives back an exception when it is done.
    /// </summary>
    public delegate Exception ExceptionHandler(Exception exception, ExceptionContext context);

    public interface ICodePerformanceWriter
    {
        void Write(CodePerformanceItem item);
    }

    public interface IDiagnosableObject
    {
        int LineNo { get; }
    }

    public interface ILoggerImpl
    {
        /// <summary>
        /// Gets the exception kind along with policy and catcher types and extra strings.
        /// WriteEntry instead takes a plain message with a LogEntryContext.
        /// </summary>
        void WriteException(ExceptionInfo exception,
                            eExceptionKind exceptionKind,
                            Type policyNameType,
                            Type catcherType,
                            IEnumerable<string> extraInfos);

        void WriteEntry(string msg, LogEntryContext entryContext);
    }

    public enum eExceptionKind
    {
        /// <summary>
        /// Handled is 0, so the default eExceptionKind is Handled.
        /// </summary>
        Handled = 0,
        UnhandledException = 1,
    }

    /// <summary>
    /// Values start at 1, so a default-initialized 0 matches no named kind. The numbers mirror
    /// eLoggingLevel one to one.
    /// </summary>
    public enum eLogEntryKind
    {
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Throubleshooting = 5,
    }

    /// <summary>
    /// Same numbering as eLogEntryKind, so a cast between the two keeps the meaning. Higher values
    /// mean more severe.
    /// </summary>
    public enum eLoggingLevel
    {
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Throubleshooting = 5,
        /// <summary>
        /// Critical has no counterpart in eLogEntryKind. Casting it to that enum gives the unnamed
        /// value 6.
        /// </summary>
        Critical = 6,
    }
}

namespace UtilsLite.Expressions
{
    public interface IMethodCompiler
    {
        /// <summary>
        /// Returns an untyped Delegate, so the caller must cast or dynamically invoke it to match
        /// the method's signature.
        /// </summary>
        Delegate Compile(System.Reflection.MethodInfo method);
    }
}

namespace UtilsLite.Extensions
{
    /// <summary>
    /// Both is 0, so it cannot be tested as a flag with a bitwise AND.
    /// </summary>
    public enum eRangeStretchMode
    {
        Both = 0x0,
        LowerBound = 0x1,
        /// <summary>
        /// LowerBound and UpperBound are distinct bits, 1 and 2. Both is 0 rather than their union
        /// 3.
        /// </summary>
        UpperBound = 0x2
    }

    public enum eSurroundSimbol
    {
        RoundBrackets,
        SquareBrackets,
        CurlyBrackets,
        DoubleQuote,
        Apostrophe,
        /// <summary>
        /// The first five members take 0 to 4 implicitly. The explicit 5 is the value QUOTES would
        /// have taken anyway.
        /// </summary>
        QUOTES = 5,
    }
}

namespace UtilsLite.IO
{
    public interface IFileInfo
    {
        string Name { get; }
        string DirectoryName { get; }
        string FullName { get; }
        string Extension { get; }
        DateTime LastWriteTimeUtc { get; }
        DateTime LastAccessTimeUtc { get; }
        /// <summary>
        /// Length is a long, and both timestamps are UTC values.
        /// </summary>
        long Length { get; }

        void Delete();
    }

    public interface IFileSystem
    {
        IFileInfo GetFileInfo(string filePath);
        /// <summary>
        /// A single call chooses recursion and a search pattern.
        /// </summary>
        IEnumerable<IFileInfo> EnumerateFiles(string folderPath, bool recursive, string searchPattern);
    }

    /// <summary>
    /// Disposable, so the owner must dispose it to release whatever file it is writing.
    /// </summary>
    public interface ITxtFileAppender : IDisposable
    {
        void WriteLine(string line);
        void WriteLine();
        void Flush();
        void ForceNewFileCreation();
    }
}

namespace UtilsLite.Messaging
{
    public interface IMailbox<TMessage>
    {
        string Name { get; }

        event EventHandler<EventArgs<TMessage>> MessageReceived;

        int MessageCount { get; }
        /// <summary>
        /// Exposes the messages both as a count and as a list, alongside an event raised per
        /// received message.
        /// </summary>
        IList<TMessage> Messages { get; }
    }

    public interface IMessageBuilder
    {
        MessageBase ToMessage();
    }

    public interface IMessageEnvelope
    {
        string Header { get; }
        MessageBase Body { get; }
    }

    /// <summary>
    /// Covariant in T and limited to MessageBase subclasses. An envelope with a specific body type
    /// can therefore be used where a more general one is expected.
    /// </summary>
    public interface IMessageEnvelope<out T> where T : MessageBase
    {
        string Header { get; }
        T Body { get; }
    }

    public interface IMessageParser
    {
        /// <summary>
        /// The caller supplies the JSON step as a function from text and target type to object. The
        /// parser therefore does not choose a serializer itself.
        /// </summary>
        MessageBase TryParse(string data, Func<string, Type, Object> jsonDeserializer);
    }

    /// <summary>
    /// TryEnqueue reports through its return value whether the message was accepted.
    /// </summary>
    public interface IMessageQueue<TMessage> where TMessage : IQueueableMessage
    {
        bool TryEnqueue(TMessage msg);

        /// <summary>
        /// The delay is in “milliseconds” and IT IS NOT PRECISE.
        /// </summary>
        void TryEnqueueDelayed(TMessage msg, int delay);

        /// <summary>
        /// Returns the queue itself, so several AddMailbox calls can be chained.
        /// </summary>
        IMessageQueue<TMessage> AddMailbox(string name);

        /// <summary>
        /// Gives an Option, so asking for an unknown mailbox name yields an undefined option
        /// instead of a failure.
        /// </summary>
        Option<IMailbox<TMessage>> Mailbox(string name);

        IEnumerable<IMailbox<TMessage>> Mailboxes { get; }

        /// <summary>
        /// Removes all mailboxes and the base queue itself
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// Extends UtilsLite.ICloneable, so every queueable message must be able to produce a copy
    /// through Clone.
    /// </summary>
    public interface IQueueableMessage : ICloneable
    {
        string Id { get; }
        DateTime Timestamp { get; }
        string Sender { get; }
    }
}

namespace UtilsLite.Patterns
{
    public interface IDependencyResolver
    {
        object Resolve(Type type);
        T Resolve<T>();
        /// <summary>
        /// ResolveMany covers a type with several registrations, where Resolve returns one
        /// instance.
        /// </summary>
        IEnumerable<T> ResolveMany<T>();
    }

    public interface IFactory<out TInstance>
    {
        TInstance Create();
    }

    /// <summary>
    /// Covariant in the produced instance and contravariant in the context it consumes.
    /// </summary>
    public interface IFactory<out TInstance, in TContext>
    {
        TInstance Create(TContext context);
    }

    public interface IInjectableField
    {
        System.Object Object { get; }
        System.Type ObjType { get; }
    }

    public interface ILoader<T>
    {
        IEnumerable<T> Load();
    }

    public interface IMementable
    {
        MementoBase CreateMemento();
    }

    /// <summary>
    /// Offers both Release and the Dispose inherited from IDisposable.
    /// </summary>
    public interface IReferenceCounter : IDisposable
    {
        void Release();
    }

    public enum eReuse : byte
    {
        /// <summary>
        /// None is 0, so a default-initialized eReuse means no reuse.
        /// </summary>
        None = 0,
        Singleton = 1
    }
}

namespace UtilsLite.Patterns.Mvvm
{
    public interface IComputableProperty
    {
        void Evaluate();
        bool IsComputed();
    }

    public interface IComputablePropertyEvaluator<T>
    {
        void Evaluate();
    }

    /// <summary>
    /// Does not extend the non-generic IComputableProperty. The typed form gets its evaluator
    /// through a settable property.
    /// </summary>
    public interface IComputableProperty<T>
    {
        IComputablePropertyEvaluator<T> Evaluator { get; set; }
        void SetValue(T value);
    }

    public interface IConfirmMessage
    {
        void Show(Action onConfirm, Action onCancel);
    }

    public enum eMvvmCmdState : byte
    {
        /// <summary>
        /// Idle is 0, so a newly created command state defaults to Idle.
        /// </summary>
        Idle = 0,
        Running = 1,
        Successful = 2,
        Failed = 3,
        Cancelled = 4
    }

    public interface IMvvmCommand : IMvvmCommandBase
    {
        /// <summary>
        /// Takes untyped params arguments. The generic variants below take one or two typed
        /// arguments, and all share IMvvmCommandBase.
        /// </summary>
        void Execute(params object[] args);
    }

    public interface IMvvmCommandBase
    {
        string Name { get; }
        ObservableProperty<bool> Enabled { get; }
        ObservableProperty<bool> Running { get; }
        ObservableProperty<string> ErrorText { get; }
        /// <summary>
        /// Each piece of command state is an ObservableProperty, so a view can follow Enabled,
        /// Running, ErrorText and State as they change.
        /// </summary>
        ObservableProperty<eMvvmCmdState> State { get; }

        void Evaluate();
        void Cancel();
        /// <summary>
        /// A method rather than a property, so each call asks the command for its current token.
        /// </summary>
        System.Threading.CancellationToken CancellationToken();
    }

    public interface IMvvmCommand<in T1> : IMvvmCommandBase
    {
        void Execute(T1 arg1);
    }

    public interface IMvvmCommand<in T1, in T2> : IMvvmCommandBase
    {
        void Execute(T1 arg1, T2 arg2);
    }

    public interface IObservableProperty
    {
        object Value { get; set; }
        /// <summary>
        /// ViewModel and Name are SettableOnce, tying a property to one view model and one name.
        /// </summary>
        SettableOnce<VwModel> ViewModel { get; }
        SettableOnce<string> Name { get; }

        event EventHandler Changed;
    }

    public interface IObservablePropertyEx : IObservableProperty
    {
        ObservableProperty<bool> IsDirty { get; }
        ObservableProperty<string> ErrorText { get; }
        ObservableProperty<bool> Error { get; }
        ObservableProperty<bool> ErrorAndDirty { get; }
        ObservableProperty<bool> IsVisible { get; }
        ObservableProperty<bool> IsEnabled { get; }
        ObservableProperty<string> Label { get; }

        /// <summary>
        /// Both reset methods take withoutPulse, so a reset can be made with or without also
        /// pulsing.
        /// </summary>
        void ResetDirty(bool withoutPulse);
        void ResetError(bool withoutPulse);
        void Pulse();
        void SetDirty();
        IEnumerable<IObservableProperty> Children { get; }
    }

    public interface IPropertyChangedListener
    {
        void OnPropertyChanged(VwModel sender, string propertyName);
    }

    public interface IPulsable
    {
        void Pulse();
    }

    public interface IUIBinding
    {
        string PropertyName { get; }
        void ToUIElement();
        void ToModelProperty();
    }

    public interface IUIBindingList
    {
        void PropagateModelChangesToUI(VwModel source, string propertyName);
        void PropagateUIChangesToModel();
        void RefreshUI();
        VwModel Model { get; }
        /// <summary>
        /// RefreshingUI is exposed beside the two propagation directions, so a refresh in progress
        /// is visible to observers.
        /// </summary>
        bool RefreshingUI { get; }
    }
}

namespace UtilsLite.Prism.Events
{
    public interface IDelegateReference
    {
        Delegate Target { get; }
    }

    public interface IDelegateReferenceFactory
    {
        /// <summary>
        /// Each overload takes keepSubscriberReferenceAlive, which selects how the returned
        /// reference holds the delegate.
        /// </summary>
        IDelegateReference Create(Action action, bool keepSubscriberReferenceAlive);

        IDelegateReference Create<TPayload>(Action<TPayload> action, bool keepSubscriberReferenceAlive);

        /// <summary>
        /// This overload wraps a Predicate filter rather than an action.
        /// </summary>
        IDelegateReference Create<TPayload>(Predicate<TPayload> filter, bool keepSubscriberReferenceAlive);
    }

    public interface IEventAggregator
    {
        /// <summary>
        /// The new() constraint lets the aggregator create an event type by calling its
        /// parameterless constructor.
        /// </summary>
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        Action<object[]> GetExecutionStrategy();
    }

    public enum ThreadOption
    {
        /// <summary>
        /// PublisherThread is 0, so the default ThreadOption is PublisherThread.
        /// </summary>
        PublisherThread = 0,
        UIThread = 1,
        BackgroundThread = 2
    }
}

namespace UtilsLite.Reflection
{
    public interface IPropertyInfo
    {
        Func<object, object> Getter { get; }
        /// <summary>
        /// Getter and Setter work on object for both the target and the value, so callers cast the
        /// results themselves.
        /// </summary>
        Action<object, object> Setter { get; }
        bool ReadOnly { get; }
        string Name { get; }
        Type OwnerType { get; }
    }
}

namespace UtilsLite.Serialization
{
    public interface IDataContractSerializer
    {
        void SerializeToFile(string filePath, object obj, eSerializationEncoding encoding);
        void SerializeToStream(System.IO.Stream stream, object obj, eSerializationEncoding encoding);
        string SerializeToString(Object obj, eSerializationEncoding encoding);
        /// <summary>
        /// The Try methods take optional known types for polymorphic content. The generic forms
        /// require a reference type.
        /// </summary>
        T TryDeserializeFromStream<T>(System.IO.Stream stream, eSerializationEncoding encoding, IEnumerable<Type> knownTypes = null) where T : class;
        /// <summary>
        /// Restricted to reference types, like the other generic Try overloads. The Type-based
        /// overloads return Object instead.
        /// </summary>
        T TryDeserializeFromString<T>(string text, eSerializationEncoding encoding, IEnumerable<Type> knownTypes = null) where T : class;
        T TryDeserializeFromFile<T>(string filePath, eSerializationEncoding encoding, IEnumerable<Type> knownTypes = null) where T : class;
        Object TryDeserializeFromStream(Type type, System.IO.Stream stream, eSerializationEncoding encoding, IEnumerable<Type> knownTypes = null);
        Object TryDeserializeFromString(Type type, string text, eSerializationEncoding encoding, IEnumerable<Type> knownTypes = null);
        Object TryDeserializeFromFile(Type type, string filePath, eSerializationEncoding encoding, IEnumerable<Type> knownTypes = null);
    }

    public interface IJsonConverter
    {
        string ToJsonString(object obj);
        T FromJsonString<T>(string jsonString);
        object FromJsonString(string jsonString, Type objType);
    }

    /// <summary>
    /// Starts at 1, so an unset 0 matches no encoding.
    /// </summary>
    public enum eSerializationEncoding
    {
        Xml = 1,
        Binary = 2,
        Json = 3,
    }
}

namespace UtilsLite.Threading
{
    /// <summary>
    /// Represents a thread encapsulation that performs a task. 
    /// A thread may stop by itself when the performed task instance <c>IStoppableEngine.Stop()</c> ends its execution or
    /// it could stop model immediately depending on the nature of the task. 
    /// In order to catch the thread completition one must register as delegate as in <c>Completed"'/> </c>.
    /// </summary>
    public interface IEngine : IDisposable
    {
        /// <summary>
        /// Start returns a bool, letting the caller see whether the engine was started.
        /// </summary>
        bool Start();
        bool IsRunning { get; }

        event EventHandler Completed;
    }

    public interface IEngineWithFailureReason : IEngine
    {
        object FailureReason { get; }
    }

    public interface IEngineWithFailureReason<T> : IEngineWithFailureReason
    {
        /// <summary>
        /// Redeclares FailureReason typed as T, hiding the object version. An implementer must
        /// supply both, at least one through explicit interface implementation.
        /// </summary>
        T FailureReason { get; }
    }

    public interface IEngineWithSuccessResult : IEngine
    {
        bool IsSuccessful { get; }
    }

    public interface IProgressNotifier
    {
        event EventHandler<EventArgs<double>> ProgressChanged;
    }

    public interface IStoppableEngine : IEngine
    {
        void Stop();
    }

    public interface ISyncObject : IDisposable
    {
        /// <summary>
        /// Both lock calls return ISyncObject, so acquire and release can be chained. The interface
        /// is also disposable.
        /// </summary>
        ISyncObject AcquireLock();
        ISyncObject ReleaseLock();
    }

    public interface ITaskFactory
    {
        void StartNew(System.Threading.WaitCallback callback, object state);
    }

    public interface ITimer
    {
        void Start();
        void Stop();
        /// <summary>
        /// Interval is an int, with AutoReset and Enabled settable next to Start and Stop.
        /// </summary>
        int Interval { get; set; }

        event EventHandler Elapsed;

        bool Enabled { get; set; }
        bool AutoReset { get; set; }
    }

    public interface IWaitable
    {
        /// <summary>
        /// Retro propagates any exception thrown on the target operation
        /// </summary>
        void WaitCompletion();

        /// <summary>
        /// Controls the flow of cancelled execution
        /// </summary>
        void WaitCompletion(bool retrowException);

        /// <summary>
        /// Holds the exception of the awaited operation, so it can be read when WaitCompletion is
        /// told not to rethrow.
        /// </summary>
        Exception Exception { get; }
    }

    public interface IWorkerPool : IDisposable
    {
        string Name { get; }
        int FreeWorkerCount { get; }
        int BusyWorkerCount { get; }
        int SessionCount { get; }

        /// <summary>
        /// IsDefault lets callers tell the default pool from others.
        /// </summary>
        bool IsDefault { get; }
        /// <summary>
        /// Thread affinity is off by default.
        /// </summary>
        IWorkerSession BeginSession(bool threadAffinity = false);
        /// <summary>
        /// The cancellation token is optional; null means no token is supplied.
        /// </summary>
        Task<TResult> RunFunc<TResult>(IWorkerSession session, Func<TResult> func, System.Threading.CancellationToken? cancellationToken = null);
        /// <summary>
        /// Both Run overloads take a session, so work is tied to an IWorkerSession started on the
        /// pool.
        /// </summary>
        Task Run(IWorkerSession session, System.Action action, System.Threading.CancellationToken? cancellationToken = null);
        /// <summary>
        /// threadAffinity has no default here, unlike the non-generic BeginSession.
        /// </summary>
        IWorkerSession<TResult> BeginSession<TResult>(bool threadAffinity);
    }

    public interface IWorkerSession : IDisposable
    {
        bool ThreadAffinity { get; }

        int Id { get; }

        Task Task { get; }

        void Fault(Exception exception);

        void End();

        IWorkerPool Pool { get; }

        /// <summary>
        /// Takes an int timeout. A call with no arguments binds to the TimeSpan? overload, because
        /// only that one has a default.
        /// </summary>
        bool WaitForCompletion(int timeout);
        /// <summary>
        /// The timeout is optional and null is the default; the bool tells whether completion
        /// happened.
        /// </summary>
        bool WaitForCompletion(TimeSpan? timeout = null);
        /// <summary>
        /// HasResult lives on the non-generic session, although only IWorkerSession&lt;TResult&gt;
        /// exposes the Result itself.
        /// </summary>
        bool HasResult { get; }
    }

    public interface IWorkerSession<TResult> : IWorkerSession
    {
        TResult Result { get; }

        /// <summary>
        /// A Try method, so setting the result reports nothing back to the caller.
        /// </summary>
        void TrySetResult(TResult result);
    }

    /// <summary>
    /// Each level includes the bits of the one before: 1, then 3 (1|2), then 7 (1|2|4). So testing
    /// for BanDuplicateRegistration is also true for the two stricter levels.
    /// </summary>
    [Flags]
    public enum eEventHandlerConstraint
    {
        /// <summary>
        /// None is 0, so testing it with a bitwise AND is always false.
        /// </summary>
        None = 0,
        BanDuplicateRegistration = 1,
        UniqueTargetType = 3,
        OnlyOneRegistration = 7,
    }
}

namespace UtilsLite.Validators
{
    public interface IEitherManyCheckValidator
    {
        /// <summary>
        /// Each result is an Option&lt;string&gt;, one entry per check.
        /// </summary>
        IEnumerable<Option<string>> Results { get; }
    }
}

namespace UtilsLite.Wizards
{
    public interface INavigationMapElement
    {
        /// <summary>
        /// Takes the list of touched types and the output element, and returns a
        /// PrintableTreeElement.
        /// </summary>
        PrintableTreeElement Write(System.Collections.Generic.List<Type> touchedTypes, PrintableTreeElement output);
    }

    public interface IValidatableWizStep : IWizStep
    {
        /// <summary>
        /// Returns a bool, unlike IValidatable.Validate, which returns nothing.
        /// </summary>
        bool Validate();
    }

    public interface IWizStep
    {
        WizStepModel Model { get; }

        /// <summary>
        /// A SettableOnce, so a step belongs to one Wizard once assigned.
        /// </summary>
        SettableOnce<Wizard> Wizard { get; }

        IEnumerable<Type> Targets { get; }

        void Start();

        /// <summary>
        /// The reason given here is exposed afterwards through StopReason.
        /// </summary>
        void Stop(eStopReason reason);

        eStopReason StopReason { get; }

        bool IsFinalStep { get; }

        /// <summary>
        /// Lets a step refuse backward navigation.
        /// </summary>
        bool IsBackAllowed();
    }

    /// <summary>
    /// Values start at 1, so 0 is not a valid stop reason.
    /// </summary>
    public enum eStopReason
    {
        Next = 0x1,
        Back = 0x2,
        Abort = 0x3
    }

    /// <summary>
    /// Starts at 1, so an unset 0 matches no direction.
    /// </summary>
    public enum eWizDirection
    {
        Forward = 0x1,
        Backward = 0x2
    }
}
