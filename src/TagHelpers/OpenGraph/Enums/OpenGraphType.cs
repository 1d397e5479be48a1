/*
 * Open Graph object types, grouped by prefixes such as Books, Music, Restaurant and Video; values
 * are implicit, Article at 0 through Website at 25.
 */
namespace ElviLor.Web.TagHelpers.OpenGraph.Enums;

public enum OpenGraphType
{
    Article,
    Book,
    BooksAuthor,
    BooksBook,
    BooksGenre,
    Business,
    FitnessCourse,
    GameAchievement,
    MusicAlbum,
    MusicPlaylist,
    MusicRadioStation,
    MusicSong,
    Place,
    Product,
    ProductGroup,
    ProductItem,
    Profile,
    Restaurant,
    RestaurantMenu,
    RestaurantMenuItem,
    RestaurantMenuSection,
    VideoEpisode,
    VideoMovie,
    VideoTvShow,
    VideoOther,
    Website
}
