// Stand-in for the foobar2000 player (a host program, not rebuilt here): its media items.
using System;
using System.Collections.Generic;

namespace foobar2000
{
    /// <summary>
    /// One playable item: a file path and subsong, its tags and length. The player hands items to
    /// components as handles holding the item's id; an id of 0 is no item.
    /// </summary>
    public sealed class MediaItem
    {
        private static readonly Dictionary<int, MediaItem> s_byId = new Dictionary<int, MediaItem>();
        private static readonly Dictionary<string, MediaItem> s_byLocation = new Dictionary<string, MediaItem>(StringComparer.OrdinalIgnoreCase);

        private MediaItem(int id, string path, int subsong)
        {
            Id = id;
            Path = path;
            Subsong = subsong;
            Tags = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public int Id { get; }
        public string Path { get; }
        public int Subsong { get; }
        public double Length { get; set; }

        /// <summary>
        /// Raised on every change of the tags or length, so a reader can tell a changed item.
        /// </summary>
        public int Revision { get; private set; }

        public IDictionary<string, string> Tags { get; }

        public void SetTag(string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                Tags.Remove(name);
            }
            else
            {
                Tags[name] = value;
            }
            Revision++;
        }

        public void SetLength(double seconds)
        {
            Length = seconds;
            Revision++;
        }

        /// <summary>
        /// The item at this location, made on first use; the same location always gives the same
        /// item.
        /// </summary>
        public static MediaItem Get(string path, int subsong)
        {
            lock (s_byId)
            {
                string key = path + "|" + subsong;
                MediaItem item;
                if (!s_byLocation.TryGetValue(key, out item))
                {
                    item = new MediaItem(s_byId.Count + 1, path, subsong);
                    s_byLocation[key] = item;
                    s_byId[item.Id] = item;
                }
                return item;
            }
        }

        public static MediaItem FromId(int id)
        {
            lock (s_byId)
            {
                MediaItem item;
                return s_byId.TryGetValue(id, out item) ? item : null;
            }
        }
    }
}
