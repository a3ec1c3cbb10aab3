/*
 * Turns the portal's booking DTOs into the domain Booking. One overload maps a full BookingDto. It
 * builds both airports inline and flattens the nested aircraft data and sound pack into Booking
 * properties. Private helpers turn the optional sound, SimBrief option and SimBrief OFP DTOs into
 * domain objects, or into null when absent. The other overload maps the shorter AirlineBookingDto
 * and fills only identity, callsign and airport ident and name.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Converters;

public class BookingConverter : IBookingConverter
{
    /// <summary>
    /// DepartureAirport, ArrivalAirport and Aircraft are read without null checks, so each must be
    /// present or this throws. SoundPack, aircraft state, SimBrief options and OFP may be null and
    /// then map to null.
    /// </summary>
    public Booking ConvertBooking(BookingDto bookingDto)
    {
        // A null airport information URL becomes an empty string on both airports. A missing
        // SoundPack leaves all nine sound properties null through the null-conditional reads.
        return new Booking
        {
            Id = bookingDto.Id,
            Callsign = bookingDto.Callsign,
            FlightNumber = bookingDto.FlightNumber,
            Departure = new Airport
            {
                Id = bookingDto.DepartureAirport.Id,
                Ident = bookingDto.DepartureAirport.Identifier,
                Name = bookingDto.DepartureAirport.Name,
                Latitude = bookingDto.DepartureAirport.Latitude,
                Longitude = bookingDto.DepartureAirport.Longitude,
                AirportInformationUrl = bookingDto.DepartureAirport.AirportInformationUrl ?? string.Empty
            },
            Arrival = new Airport
            {
                Id = bookingDto.ArrivalAirport.Id,
                Ident = bookingDto.ArrivalAirport.Identifier,
                Name = bookingDto.ArrivalAirport.Name,
                Latitude = bookingDto.ArrivalAirport.Latitude,
                Longitude = bookingDto.ArrivalAirport.Longitude,
                AirportInformationUrl = bookingDto.ArrivalAirport.AirportInformationUrl ?? string.Empty
            },
            DepartureTime = bookingDto.DepartureTime,
            ArrivalTime = bookingDto.ArrivalTime,
            EstimatedDepartureTime = bookingDto.EstimatedDepartureTime,
            EstimatedArrivalTime = bookingDto.EstimatedArrivalTime,
            Altitude = ParseAltitude(bookingDto.Altitude),
            Remarks = bookingDto.Remarks,
            Route = bookingDto.Route,
            CostIndex = bookingDto.CostIndex,
            Network = DispatchNetworkExtensions.FromWireValue(bookingDto.Network),
            SimbriefOfpPdf = bookingDto.SimbriefOfpPdf,
            DepartureGate = bookingDto.DepartureGate,
            DispatchId = bookingDto.DispatchId,
            Passengers = bookingDto.Passengers,
            Cargo = bookingDto.Freight,
            HoldLuggagePax = bookingDto.LuggageWeight,
            SbOptions = ConvertSimBriefOptions(bookingDto.SbOptions),
            SimbriefOfp = ConvertSimbriefOfp(bookingDto.SimbriefOfp),

            AircraftId = bookingDto.Aircraft.Id,
            AircraftName = bookingDto.Aircraft.Name,
            AircraftRegistration = bookingDto.Aircraft.Registration,
            AircraftState = AircraftStateConverter.Convert(bookingDto.Aircraft.State),
            AircraftImage = bookingDto.Aircraft.Image,
            AircraftOew = bookingDto.Aircraft.Oew,
            AircraftMzfw = bookingDto.Aircraft.Mzfw,
            AircraftPaxWgt = bookingDto.Aircraft.PaxWgt,
            AircraftBagWgt = bookingDto.Aircraft.BagWgt,

            SoundBoarding = ConvertSound(bookingDto.SoundPack?.Boarding),
            SoundPushback = ConvertSound(bookingDto.SoundPack?.Pushback),
            SoundTaxi = ConvertSound(bookingDto.SoundPack?.Taxi),
            SoundClimb = ConvertSound(bookingDto.SoundPack?.Climb),
            SoundCruise = ConvertSound(bookingDto.SoundPack?.Cruise),
            SoundDescent = ConvertSound(bookingDto.SoundPack?.Descent),
            SoundApproach = ConvertSound(bookingDto.SoundPack?.Approach),
            SoundLanding = ConvertSound(bookingDto.SoundPack?.Landing),
            SoundDeboarding = ConvertSound(bookingDto.SoundPack?.Deboarding),
        };
    }

    /// <summary>
    /// Only identity, callsign, flight number and airport ident and name come across. Coordinates
    /// are set to 0, times to null, and aircraft name and registration to empty strings. The
    /// remaining properties keep their defaults.
    /// </summary>
    public Booking ConvertBooking(AirlineBookingDto airlineBookingDto)
    {
        return new Booking
        {
            Id = airlineBookingDto.Id,
            Callsign = airlineBookingDto.Callsign,
            FlightNumber = airlineBookingDto.FlightNumber,
            Departure = new Airport
            {
                Ident = airlineBookingDto.DepartureAirportIcao,
                Name = airlineBookingDto.DepartureAirportName,
                Latitude = 0,
                Longitude = 0
            },
            Arrival = new Airport
            {
                Ident = airlineBookingDto.ArrivalAirportIcao,
                Name = airlineBookingDto.ArrivalAirportName,
                Latitude = 0,
                Longitude = 0
            },
            DepartureTime = null,
            ArrivalTime = null,
            AircraftName = string.Empty,
            AircraftRegistration = string.Empty
        };
    }

    private static Sound? ConvertSound(BookingSoundDto? bookingSoundDto)
    {
        // A sound needs both a file and a type; if either one is null, or the DTO itself is, that
        // phase gets no sound.
        if (bookingSoundDto?.File is null || bookingSoundDto.Type is null)
            return null;
        return new Sound
        {
            File = bookingSoundDto.File,
            Type = bookingSoundDto.Type
        };
    }

    /// <summary>
    /// Returns the altitude exactly as given, with no scaling applied.
    /// </summary>
    private static int? ParseAltitude(int? input)
    {
        return input;
    }

    private static SimBriefOptions? ConvertSimBriefOptions(SimBriefOptionsDto? dto)
    {
        // Returns null when the booking carries no SimBrief options.
        if (dto == null) return null;
        // Unset flags fall back to Navlog on and to Etops, Stepclimbs, Tlr, Notams and Firnot off,
        // and Units falls back to "kgs". The numeric options stay null when absent.
        return new SimBriefOptions
        {
            Navlog = dto.Navlog ?? true,
            Etops = dto.Etops ?? false,
            Stepclimbs = dto.Stepclimbs ?? false,
            Tlr = dto.Tlr ?? false,
            Notams = dto.Notams ?? false,
            Firnot = dto.Firnot ?? false,
            TaxiOut = dto.TaxiOut,
            TaxiIn = dto.TaxiIn,
            AddedFuel = dto.AddedFuel,
            AddedFuelUnits = dto.AddedFuelUnits,
            ContPct = dto.ContPct,
            ResvRule = dto.ResvRule,
            AltnCount = dto.AltnCount,
            Units = dto.Units ?? "kgs"
        };
    }

    private static SimbriefOfp? ConvertSimbriefOfp(SimbriefOfpDto? dto)
    {
        // Returns null when the booking carries no OFP at all.
        if (dto == null) return null;
        // A null Status becomes an empty string and null Messages an empty collection, so
        // consumers need no null checks on those two. Every other field is copied as is, nulls
        // included.
        return new SimbriefOfp
        {
            Status = dto.Status ?? string.Empty,
            Error = dto.Error,
            Route = dto.Route,
            Altitude = dto.Altitude,
            IsEtops = dto.IsEtops,
            DepartureRunway = dto.DepartureRunway,
            ArrivalRunway = dto.ArrivalRunway,
            AlternateIcao = dto.AlternateIcao,
            FuelTaxi = dto.FuelTaxi,
            FuelContingency = dto.FuelContingency,
            FuelReserve = dto.FuelReserve,
            FuelExtra = dto.FuelExtra,
            FuelUnits = dto.FuelUnits,
            PlanRamp = dto.PlanRamp,
            MinTakeoff = dto.MinTakeoff,
            Airac = dto.Airac,
            Messages = dto.Messages ?? [],
            OfpText = dto.OfpText,
            FetchedAt = dto.FetchedAt,
            FailedAt = dto.FailedAt,
        };
    }
}
