/*
 * Maps a JSON page of Facebook events onto classes through Newtonsoft attributes. FacebookFeed
 * holds the event list plus paging links, and each FacebookEvent nests a cover, a place with its
 * location, and an optional list of occurrence times. ToEvent converts one event into the app's
 * Model.Event. It copies fields across, builds an events URL from the id, and flattens the place
 * and location. When event_times is absent, it adds the event's own times as the single
 * occurrence.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace FENNORIX.ServerComm.Data
{
    public class FacebookFeed
    {
        [JsonProperty("data")]
        public List<FacebookEvent> Data { get; set; }

        [JsonProperty("paging")]
        public FacebookPaging Paging { get; set; }
    }

    public class FacebookEvent
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("cover")]
        public FacebookCover Cover { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("place")]
        public FacebookPlace Place { get; set; }

        /// <summary>
        /// Non-nullable, so a missing start_time leaves default(DateTime) rather than null; the
        /// same holds for EndTime.
        /// </summary>
        [JsonProperty("start_time")]
        public DateTime StartTime { get; set; }

        [JsonProperty("end_time")]
        public DateTime EndTime { get; set; }

        [JsonProperty("event_times")]
        public List<FacebookChildEvent> EventTimes { get; set; }

        /// <summary>
        /// Cover uses a null-conditional, so an event without a cover yields a null Cover instead
        /// of throwing; the URL is the events prefix plus Id, e.g. Id "123" gives ".../events/123".
        /// </summary>
        public Model.Event ToEvent() {
            Model.Event Ret = new Model.Event() {
                Cover = Cover?.Source,
                Description = Description,
                EndTime = EndTime,
                Id = Id,
                Name = Name,
                StartTime = StartTime,
                Url = "https://www.facebook.com/events/" + Id,
                EventTimes = new List<Model.ChildEvent>()
            };
            // Without a place, Ret.Place is never assigned; with a place but no location, only its
            // name is carried over.
            if (Place != null) {
                Ret.Place = new Model.Place() {
                    Name = Place.Name
                };
                if (Place.Location != null) {
                    // FacebookLocation has no name of its own, so the location's Name is taken
                    // from the enclosing place.
                    Ret.Place.Location = new Model.Location() {
                        City = Place.Location.City,
                        Country = Place.Location.Country,
                        Latitude = Place.Location.Latitude,
                        Longitude = Place.Location.Longitude,
                        Name = Place.Name,
                        Street = Place.Location.Street,
                        ZIP = Place.Location.Zip,
                        Region = Place.Location.Region,
                        State = Place.Location.State
                    };
                }
            }

            // A present but empty event_times list adds no entries here and skips the fallback
            // below, leaving EventTimes empty.
            if (EventTimes != null) {
                foreach (FacebookChildEvent child in EventTimes) {
                    Ret.EventTimes.Add(new Model.ChildEvent() {
                        EndTime = child.EndTime,
                        StartTime = child.StartTime
                    });
                }
            }
            else {
                // Fallback for events without event_times, so EventTimes holds the event's own
                // start and end as one entry.
                Ret.EventTimes.Add(new Model.ChildEvent() {
                    EndTime = EndTime,
                    StartTime = StartTime
                });
            }


            return Ret;
        }
    }

    public class FacebookCover
    {
        [JsonProperty("offset_x")]
        public long OffsetX { get; set; }

        [JsonProperty("offset_y")]
        public long OffsetY { get; set; }

        [JsonProperty("source")]
        public string Source { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }
    }

    public class FacebookPlace
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("location")]
        public FacebookLocation Location { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }
    }

    public class FacebookLocation
    {
        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        /// <summary>
        /// Doubles default to 0 when the JSON omits a coordinate, which cannot be told apart from a
        /// real zero.
        /// </summary>
        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        [JsonProperty("street")]
        public string Street { get; set; }

        [JsonProperty("zip")]
        public string Zip { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }
    }

    public class FacebookPaging
    {
        [JsonProperty("previous")]
        public string Previous { get; set; }

        [JsonProperty("next")]
        public string Next { get; set; }
    }

    /// <summary>
    /// One start and end pair from event_times; ToEvent copies each into a Model.ChildEvent in list
    /// order.
    /// </summary>
    public class FacebookChildEvent
    {
        [JsonProperty("start_time")]
        public DateTime StartTime { get; set; }

        [JsonProperty("end_time")]
        public DateTime EndTime { get; set; }
    }
}
