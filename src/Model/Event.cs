/*
 * Event data: an event with its place and address, and the separate occurrences listed in
 * EventTimes, each with its own start and end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENNORIX.Model
{
    public class Event
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Cover { get; set; }
        public string Description { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Url { get; set; }
        public Place Place { get; set; }
        public List<ChildEvent> EventTimes { get; set; }
    }

    public class Place
    {
        public string Name { get; set; }
        /// <summary>
        /// May be null, and LocationString then gives the name alone; a city equal to the name
        /// shows once, so Name "Arena" with City "Milan" gives "Arena, Milan" but City "Arena"
        /// gives just "Arena".
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// Place name and city, for the event row
        /// </summary>
        public string LocationString => string.Join(", ", new[] { Name, Location?.City }.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct());
    }

    public class Location
    {
        public string Name { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string ZIP { get; set; }
        public string Region { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// Plain doubles, so an unset coordinate reads as 0 rather than null.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>
    /// One occurrence of an event
    /// </summary>
    public class ChildEvent
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
