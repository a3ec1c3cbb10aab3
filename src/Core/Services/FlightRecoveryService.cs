namespace IxlaZa.Core.Services;

using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using Converters;
using log4net;
using Logging;
using Models;

/// <summary>
/// Persists the active flight checkpoint to a small JSON file in AppData so that
/// the app can restore booking context after a crash or restart.
///
/// All file operations use a lock so concurrent calls on this instance are
/// serialized.  The file is written by writing to a sibling .tmp file first and
/// then moving it into place.
/// </summary>
public class FlightRecoveryService : IFlightRecoveryService
{
    private static readonly ILog Log = AppLogger.For<FlightRecoveryService>();

    private static readonly string AppDataFolder =
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "BELLAVIA Connect");

    private static readonly string CheckpointPath =
        Path.Combine(AppDataFolder, "active-flight.json");

    private static readonly string TempPath = CheckpointPath + ".tmp";

    // Lock object serializing file access of this instance.
    private readonly Lock fileLock = new();

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        Converters =
        {
            new FlightEventJsonConverter()
        }
    };

    /// <summary>
    /// Writes the checkpoint to disk via a temporary file.
    /// </summary>
    public void Save(FlightCheckpoint checkpoint)
    {
        // Save, Load and Clear share this lock, so a load never reads a half-written checkpoint
        // from this instance; separate instances are not serialized against each other.
        using var _ = fileLock.EnterScope();
        try
        {
            Directory.CreateDirectory(AppDataFolder);
            // Writing the .tmp file first means a crash mid-write leaves the previous checkpoint
            // intact rather than a truncated JSON file.
            File.WriteAllText(TempPath, JsonSerializer.Serialize(checkpoint, JsonOptions));
            // The move replaces the existing checkpoint in one step; overwrite is required because
            // a checkpoint normally already exists.
            File.Move(TempPath, CheckpointPath, overwrite: true);
        }
        catch (Exception ex)
        {
            // Failures are logged and swallowed, so a failed save leaves the previous checkpoint
            // (or none) on disk and the caller is not told.
            Log.Error("Failed to save flight checkpoint to " + CheckpointPath, ex);
        }
    }

    /// <summary>
    /// Loads the checkpoint from disk. Returns null if no checkpoint exists.
    /// </summary>
    public FlightCheckpoint? Load()
    {
        using var _ = fileLock.EnterScope();
        try
        {
            // A missing file and an unreadable or corrupt file both come back as null, so callers
            // cannot tell "no flight" from "failed to load".
            return File.Exists(CheckpointPath)
                ? JsonSerializer.Deserialize<FlightCheckpoint>(File.ReadAllText(CheckpointPath), JsonOptions)
                : null;
        }
        catch (Exception ex)
        {
            Log.Error("Failed to load flight checkpoint from " + CheckpointPath, ex);
            return null;
        }
    }

    /// <summary>
    /// Permanently deletes the checkpoint file.
    /// </summary>
    public void Clear()
    {
        using var _ = fileLock.EnterScope();
        try
        {
            // File.Delete does not throw for a missing file, so clearing with no checkpoint
            // present is a no-op.
            File.Delete(CheckpointPath);
            // A leftover .tmp from an interrupted save is removed too, so it cannot linger after
            // the flight is cleared.
            File.Delete(TempPath);
        }
        catch (Exception ex)
        {
            Log.Error("Failed to delete flight checkpoint " + CheckpointPath, ex);
        }
    }
}
