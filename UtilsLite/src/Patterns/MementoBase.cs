using UtilsLite.Diagnostics;

namespace UtilsLite.Patterns
{

/// <summary>
/// Base class for implementation of a Memento pattern, restoring a saved state when disposed.
/// </summary>
/// <remarks>
/// <see href="https://en.wikipedia.org/wiki/Memento_(design_pattern)">Memento (Wikipedia)</see>
/// <para/>
/// This is a implementation of the undo pattern.
/// </remarks>
public abstract class MementoBase : DisposableObject
{
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="MementoBase"/> class.
	/// </summary>
	protected MementoBase()
	{
		// Restoring is on by default. Clear RestoreOnDispose to keep the changes made while the
		// memento was alive.
		this.RestoreOnDispose = true;
	}

	#endregion Constructors

	#region Restore

	/// <summary>
	/// Restore the state of the instance(s).
	/// </summary>
	public abstract void Restore();

	#endregion Restore

	#region Public members

	/// <summary>Gets or sets whether <see cref="Restore"/> is called when the instance is disposed.</summary>
	public bool RestoreOnDispose { get; set; }

	#endregion Public members

	#region DisposableObject members

	/// <inheritdoc />
	protected override void _DoDispose(bool disposing)
	{
		// Restore runs only on explicit disposal. On the finalizer path, the objects it would
		// touch may already be collected.
		if (disposing && this.RestoreOnDispose)
		{
			this.Restore();
		}
	}

	#endregion DisposableObject members
}

}
