/*
 * Data for the app's posts: wall images, posts that carry their own comments and image gallery,
 * and entries of the social feed.
 */
using System;
using System.Collections.Generic;

namespace FENNORIX.Model
{
    public class WallImage
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string Author { get; set; }
        public DateTime PostTime { get; set; }
    }

    public class Post
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime Date { get; set; }
        public string Author { get; set; }
        /// <summary>
        /// A string, while Id is an int; Comment has the same Author and AuthorId pair.
        /// </summary>
        public string AuthorId { get; set; }
        public List<Comment> Comments { get; set; }
        public string HeaderImage { get; set; }
        public List<string> Gallery { get; set; }
    }

    /// <summary>
    /// Carries the same Author, AuthorId, Content and Date as Post, with no title or gallery.
    /// </summary>
    public class Comment
    {
        public int Id { get; set; }
        /// <summary>
        /// Id of the post the comment belongs to
        /// </summary>
        public int ParentId { get; set; }
        public string Author { get; set; }
        public string AuthorId { get; set; }
        public string Content { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>
    /// One post of the social feed; a tap opens Link
    /// </summary>
    public class SocialWallPost
    {
        public string Link { get; set; }
        public string Image { get; set; }
        public string Caption { get; set; }
    }
}
