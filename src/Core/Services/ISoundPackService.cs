/*
 * Manages sound pack folders under a base path, optionally per airline: creating them, listing an
 * airline's packs, and looking up a single announcement sound, which may be null.
 */
using System.Collections.Generic;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Services;

public interface ISoundPackService
{
    void CreateSoundPackDirectory(string soundPackPath);

    void CreateSoundPackDirectory(string soundPackPath, Airline airline);

    List<string> GetSoundPacks(string soundPackPath, Airline airline);

    string? GetSound(string soundPackPath, Airline airline, string soundPack, AnnouncementSound sound);
}
