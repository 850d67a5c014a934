using System;
using System.Collections.Generic;

namespace Alvilia.Win;

/// <summary>
/// Represents a descriptor that identifies a single invoice source file.
/// </summary>
/// <remarks>Use this class to describe an invoice source, such as when processing or submitting
/// multiple invoice documents together. The descriptors can represent files with different formats and
/// metadata.</remarks>
public sealed class AiInvoiceSourceDescriptor
{
    /// <summary>
    /// Initializes a new instance of the AiInvoiceSourceDescriptor class with the specified file identifier, display
    /// name, extension, selection state, and associated tag object.
    /// </summary>
    /// <param name="id">The unique identifier for the file. Cannot be null or empty.</param>
    /// <param name="displayName">The display name to appear in the file selection view. If null, empty, or whitespace, the display name is set
    /// to "dokument".</param>
    /// <param name="extension">The file name extension; a leading '.' is removed. If null, an empty string is used.</param>
    /// <param name="isSelected">A value indicating whether the file is selected in the file selection view.</param>
    /// <param name="tag">An object to store metadata about the file.</param>
    /// <exception cref="ArgumentException">Thrown when the id parameter is null, empty, or consists only of white-space characters.</exception>
    public AiInvoiceSourceDescriptor(string id, string displayName, string extension, bool isSelected, object tag)
    {
        // A blank or whitespace-only id is rejected here, so every constructed descriptor has a
        // usable Id to refer back to the file.
        this.Id = !string.IsNullOrWhiteSpace(id)
            ? id
            : throw new ArgumentException("ID souboru nesmí být prázdné.", nameof(id));
        // A missing name falls back to a fixed label rather than failing, so the selection view
        // never shows an empty entry.
        this.DisplayName = string.IsNullOrWhiteSpace(displayName)
            ? "dokument"
            : displayName;
        // Both ".pdf" and "pdf" end up stored as "pdf", and a null extension becomes an empty
        // string. TrimStart removes every leading dot, so "..xml" also becomes "xml".
        this.Extension = extension?.TrimStart('.') ?? string.Empty;
        this.IsSelected = isSelected;
        // The tag is stored as given, with no null check and no copy.
        this.Tag = tag;
    }

    /// <summary>
    /// Gets the unique identifier associated with this instance.
    /// </summary>
    public string Id { get; }
    /// <summary>
    /// Gets the human-readable name used to distinguish between the individual files.
    /// </summary>
    public string DisplayName { get; }

    /// <summary>
    /// Gets the file extension associated with the current file, without the leading period.
    /// </summary>
    /// <remarks>The returned value reflects the extension provided when the file was created and does not
    /// change automatically if the file’s actual extension changes on disk.</remarks>
    public string Extension { get; }

    /// <summary>
    /// Gets a value indicating whether the item is currently selected.
    /// </summary>
    public bool IsSelected { get; }

    /// <summary>
    /// Gets the metadata associated with the file.
    /// </summary>
    public object Tag { get; }

    /// <summary>
    /// Returns a string representation of the file.
    /// </summary>
    /// <returns>The display name of the file as a string.</returns>
    public override string ToString()
    {
        // ToString returns the display name so that list controls bound to these descriptors show
        // that name without needing a custom formatter.
        return this.DisplayName;
    }
}

/// <summary>
/// Represents a request to process one or more AI invoice sources, including optional files and prompt configurations.
/// </summary>
/// <param name="Sources">The invoice sources to process.</param>
/// <param name="SendOriginalFiles">A value indicating whether the original files are sent.</param>
/// <param name="SystemPrompt">The system prompt.</param>
/// <param name="Prompt">The user prompt.</param>
public sealed record AiInvoiceProcessingRequest(
    IReadOnlyList<AiInvoiceSourceDescriptor> Sources,
    bool SendOriginalFiles,
    string SystemPrompt,
    string Prompt
    );
