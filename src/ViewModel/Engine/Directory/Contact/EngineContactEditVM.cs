/*
 * Edit view model for one directory contact. Each editable field lives in the base class's named
 * value store through Get and Set. SetupVM loads those values from an IContact, and UpdateEntity
 * writes them back. CreateEntity builds a new contact with default flags, and GetEntity finds an
 * existing one by guid. Every repository call reaches the contact repository through the engine
 * manager's directory feature. SaveRecord and RemoveRecord wrap their repository work in an
 * IsSaving busy state and raise an item-changed event when they finish without an exception.
 */
using System.ComponentModel.DataAnnotations;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Identity.Extensions;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.Events;

namespace ElviLor.Web.ViewModel.Engine.Directory.Contact;

/// <summary>
/// The first type argument is this class itself, which types the optional model parameter of
/// SaveRecord and RemoveRecord; the second makes Entity an IContact.
/// </summary>
public class EngineContactEditVM : BaseDirectoryVM<EngineContactEditVM, IContact>
{
    #region Constructors

    public EngineContactEditVM()
    {

    }

    public EngineContactEditVM(string id) : base(id)
    {

    }

    public EngineContactEditVM(IContact entity) : base(entity)
    {

    }

    #endregion

    #region Public Properties
	#pragma warning disable IDE1006

	/// <summary>
	/// Every property below is keyed in the base store by nameof, so renaming a property also
	/// renames its key.
	/// </summary>
	public string BlogUrl
	{
		get => Get<string>(nameof(BlogUrl));
		set
		{
			Set(value, nameof(BlogUrl));
		}
	}
	public string Description
	{
		get => Get<string>(nameof(Description));
		set
		{
			Set(value, nameof(Description));
		}
	}
	public string Notes
	{
		get => Get<string>(nameof(Notes));
		set
		{
			Set(value, nameof(Notes));
		}
	}
	/// <summary>
	/// Nullable, so a missing coordinate stays null rather than becoming zero; SetupVM clears both
	/// coordinates to null when there is no entity.
	/// </summary>
	public decimal? Longitude
	{
		get => Get<decimal?>(nameof(Longitude));
		set
		{
			Set(value, nameof(Longitude));
		}
	}
	public decimal? Latitude
	{
		get => Get<decimal?>(nameof(Latitude));
		set
		{
			Set(value, nameof(Latitude));
		}
	}
	public string FlickrUrl
	{
		get => Get<string>(nameof(FlickrUrl));
		set
		{
			Set(value, nameof(FlickrUrl));
		}
	}
	public string GooglePlusUrl
	{
		get => Get<string>(nameof(GooglePlusUrl));
		set
		{
			Set(value, nameof(GooglePlusUrl));
		}
	}
	public string PhotoUrl
	{
		get => Get<string>(nameof(PhotoUrl));
		set
		{
			Set(value, nameof(PhotoUrl));
		}
	}
	public string PinterestUrl
	{
		get => Get<string>(nameof(PinterestUrl));
		set
		{
			Set(value, nameof(PinterestUrl));
		}
	}
	public string SkypeName
	{
		get => Get<string>(nameof(SkypeName));
		set
		{
			Set(value, nameof(SkypeName));
		}
	}
	public string WebSiteUrl
	{
		get => Get<string>(nameof(WebSiteUrl));
		set
		{
			Set(value, nameof(WebSiteUrl));
		}
	}
	public string LinkedInUrl
	{
		get => Get<string>(nameof(LinkedInUrl));
		set
		{
			Set(value, nameof(LinkedInUrl));
		}
	}
	public string YouTubeUrl
	{
		get => Get<string>(nameof(YouTubeUrl));
		set
		{
			Set(value, nameof(YouTubeUrl));
		}
	}
	public string JobTitle
	{
		get => Get<string>(nameof(JobTitle));
		set
		{
			Set(value, nameof(JobTitle));
		}
	}
	public string Salutation
	{
		get => Get<string>(nameof(Salutation));
		set
		{
			Set(value, nameof(Salutation));
		}
	}
	public string Title
	{
		get => Get<string>(nameof(Title));
		set
		{
			Set(value, nameof(Title));
		}
	}
	public string MiddleName
	{
		get => Get<string>(nameof(MiddleName));
		set
		{
			Set(value, nameof(MiddleName));
		}
	}
	public string LastName
	{
		get => Get<string>(nameof(LastName));
		set
		{
			Set(value, nameof(LastName));
		}
	}
	public string CompanyName
	{
		get => Get<string>(nameof(CompanyName));
		set
		{
			Set(value, nameof(CompanyName));
		}
	}
	public string BusinessNumber
	{
		get => Get<string>(nameof(BusinessNumber));
		set
		{
			Set(value, nameof(BusinessNumber));
		}
	}
	public string CompanyNumber
	{
		get => Get<string>(nameof(CompanyNumber));
		set
		{
			Set(value, nameof(CompanyNumber));
		}
	}
	public string EmailAddress
	{
		get => Get<string>(nameof(EmailAddress));
		set
		{
			Set(value, nameof(EmailAddress));
		}
	}
	public bool IsEmailBounceFlag
	{
		get => Get<bool>(nameof(IsEmailBounceFlag));
		set
		{
			Set(value, nameof(IsEmailBounceFlag));
		}
	}
	public DateTime? EmailBounceDate
	{
		// Read back in the user's time zone, the same conversion the BirthDate getter applies.
		get => Get<DateTime?>(nameof(EmailBounceDate)).ToUserDateTime();
		set
		{
			Set(value, nameof(EmailBounceDate));
		}
	}
	public string EmailBounceReason
	{
		get => Get<string>(nameof(EmailBounceReason));
		set
		{
			Set(value, nameof(EmailBounceReason));
		}
	}
	public DateTime? BirthDate
	{
		// Shown in the user's time; a time the page sends without a zone is the user's, and
		// UpdateEntity stores it back in UTC.
		get => Get<DateTime?>(nameof(BirthDate)).ToUserDateTime();
		set
		{
			Set(value, nameof(BirthDate));
		}
	}
	public string WorkPhone
	{
		get => Get<string>(nameof(WorkPhone));
		set
		{
			Set(value, nameof(WorkPhone));
		}
	}
	public string WorkFax
	{
		get => Get<string>(nameof(WorkFax));
		set
		{
			Set(value, nameof(WorkFax));
		}
	}
	public string HomePhone
	{
		get => Get<string>(nameof(HomePhone));
		set
		{
			Set(value, nameof(HomePhone));
		}
	}
	public string HomeFax
	{
		get => Get<string>(nameof(HomeFax));
		set
		{
			Set(value, nameof(HomeFax));
		}
	}
	public string MobilePhone
	{
		get => Get<string>(nameof(MobilePhone));
		set
		{
			Set(value, nameof(MobilePhone));
		}
	}
	public bool IsHTMLEMailFlag
	{
		get => Get<bool>(nameof(IsHTMLEMailFlag));
		set
		{
			Set(value, nameof(IsHTMLEMailFlag));
		}
	}
	public bool HasOptedOutOfEmailFlag
	{
		get => Get<bool>(nameof(HasOptedOutOfEmailFlag));
		set
		{
			Set(value, nameof(HasOptedOutOfEmailFlag));
		}
	}
	public bool HasOptedOutOfFaxFlag
	{
		get => Get<bool>(nameof(HasOptedOutOfFaxFlag));
		set
		{
			Set(value, nameof(HasOptedOutOfFaxFlag));
		}
	}
	public bool DoNotCallFlag
	{
		get => Get<bool>(nameof(DoNotCallFlag));
		set
		{
			Set(value, nameof(DoNotCallFlag));
		}
	}
	public string AssistantName
	{
		get => Get<string>(nameof(AssistantName));
		set
		{
			Set(value, nameof(AssistantName));
		}
	}
	public string FirstName
	{
		get => Get<string>(nameof(FirstName));
		set
		{
			Set(value, nameof(FirstName));
		}
	}
	public string AssistantPhone
	{
		get => Get<string>(nameof(AssistantPhone));
		set
		{
			Set(value, nameof(AssistantPhone));
		}
	}
	#pragma warning restore IDE1006
    #endregion

    #region Methods

   	/// <summary>
   	/// The base runs first, and IsLoaded is set only after it returns; this override fetches no
   	/// data itself.
   	/// </summary>
   	public override void InitVM()
    {
		base.InitVM();

        // Set this ViewModel to Loaded
        IsLoaded = true;
    }

   	/// <summary>
   	/// Sets the four flags to the same defaults SetupVM uses when there is no entity: HTML email
   	/// on, and email opt-out, fax opt-out and do-not-call off. If one set of defaults changes, the
   	/// other should change with it.
   	/// </summary>
   	public override IContact? CreateEntity()
   	{
        var created = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ContactRepository.Create();
	    created.IsHTMLEMailFlag = true;
	    created.HasOptedOutOfEmailFlag = false;
	    created.DoNotCallFlag = false;
	    created.HasOptedOutOfFaxFlag = false;

		return created;
   	}

    public override void SetupVM()
    {
        base.SetupVM();

        var selected = Entity;

        // With an entity, each field is copied from it; BirthDate goes in as stored, and its
        // getter converts it on read.
        if (selected != null)
        {
			Salutation = selected.Salutation;
			Title = selected.Title;
			FirstName = selected.FirstName;
			MiddleName = selected.MiddleName;
			LastName = selected.LastName;
			BirthDate = selected.BirthDate;
			EmailAddress = selected.EmailAddress;
			IsHTMLEMailFlag = selected.IsHTMLEMailFlag;
			HasOptedOutOfEmailFlag = selected.HasOptedOutOfEmailFlag;
			HomePhone = selected.HomePhone;
			HomeFax = selected.HomeFax;
			WorkPhone = selected.WorkPhone;
			WorkFax = selected.WorkFax;
			DoNotCallFlag = selected.DoNotCallFlag;
			HasOptedOutOfFaxFlag = selected.HasOptedOutOfFaxFlag;
			CompanyName = selected.CompanyName;
			CompanyNumber = selected.CompanyNumber;
			BusinessNumber = selected.BusinessNumber;
			AssistantName = selected.AssistantName;
			AssistantPhone = selected.AssistantPhone;
			JobTitle = selected.JobTitle;
			BlogUrl = selected.BlogUrl;
			Description = selected.Description;
			Notes = selected.Notes;
			Longitude = selected.Longitude;
			Latitude = selected.Latitude;
			LinkedInUrl = selected.LinkedInUrl;
			FlickrUrl = selected.FlickrUrl;
			PhotoUrl = selected.PhotoUrl;
			PinterestUrl = selected.PinterestUrl;
			SkypeName = selected.SkypeName;
			WebSiteUrl = selected.WebSiteUrl;
			YouTubeUrl = selected.YouTubeUrl;
		}
		else
        {
			// With no entity, text and coordinate fields are cleared to null, and the flags get
			// the same defaults as CreateEntity.
			Salutation = null;
			Title = null;
			FirstName = null;
			MiddleName = null;
			LastName = null;
			BirthDate = null;
			EmailAddress = null;
			IsHTMLEMailFlag = true;
			HasOptedOutOfEmailFlag = false;
			HomePhone = null;
			HomeFax = null;
			WorkPhone = null;
			WorkFax = null;
			DoNotCallFlag = false;
			HasOptedOutOfFaxFlag = false;
			CompanyName = null;
			CompanyNumber = null;
			BusinessNumber = null;
			AssistantName = null;
			AssistantPhone = null;
			JobTitle = null;
			BlogUrl = null;
			Description = null;
			Notes = null;
			Longitude = null;
			Latitude = null;
			LinkedInUrl = null;
			FlickrUrl = null;
			GooglePlusUrl = null;
			PhotoUrl = null;
			PinterestUrl = null;
			SkypeName = null;
			WebSiteUrl = null;
			YouTubeUrl = null;
		}

		// Runs last, after every assignment in either branch, so it sees the finished loaded or
		// default values and not a half-filled state.
		ResetTracking(this);
    }

    /// <summary>
    /// The base runs first. Then the form values are copied onto Entity, and with no entity nothing
    /// is changed. SaveRecord calls this before Add or Update, so only the fields assigned here
    /// reach the repository.
    /// </summary>
    public override void UpdateEntity()
    {
        base.UpdateEntity();

        var entity = Entity;

        if (entity != null)
        {
			entity.Salutation = Salutation;
			entity.Title = Title;
			entity.FirstName = FirstName;
			entity.MiddleName = MiddleName;
			entity.LastName = LastName;
			entity.BirthDate = BirthDate.FromUserDateTime();
			entity.EmailAddress = EmailAddress;
			entity.IsHTMLEMailFlag = IsHTMLEMailFlag;
			entity.HasOptedOutOfEmailFlag = HasOptedOutOfEmailFlag;
			entity.HomePhone = HomePhone;
			entity.HomeFax = HomeFax;
			entity.WorkPhone = WorkPhone;
			entity.WorkFax = WorkFax;
			entity.DoNotCallFlag = DoNotCallFlag;
			entity.HasOptedOutOfFaxFlag = HasOptedOutOfFaxFlag;
			entity.CompanyName = CompanyName;
			entity.CompanyNumber = CompanyNumber;
			entity.BusinessNumber = BusinessNumber;
			entity.AssistantName = AssistantName;
			entity.AssistantPhone = AssistantPhone;
			entity.JobTitle = JobTitle;
			entity.BlogUrl = BlogUrl;
			entity.Description = Description;
			entity.Notes = Notes;
			entity.Longitude = Longitude;
			entity.Latitude = Latitude;
			entity.LinkedInUrl = LinkedInUrl;
			entity.FlickrUrl = FlickrUrl;
			entity.PhotoUrl = PhotoUrl;
			entity.PinterestUrl = PinterestUrl;
			entity.SkypeName = SkypeName;
			entity.WebSiteUrl = WebSiteUrl;
			entity.YouTubeUrl = YouTubeUrl;
		}
    }

    /// <summary>
    /// An empty guid returns null without touching the repository. Otherwise the result is whatever
    /// Find returns, and the nullable return type allows that to be null.
    /// </summary>
    public override IContact? GetEntity(GuidString guid)
    {
        if (guid == GuidString.Empty)
            return null;

        return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ContactRepository.Find(guid);
    }

	public override bool RemoveRecord(EngineContactEditVM? model = null)
    {
        // IsSaving is raised and pushed before the repository work so bound views see the busy
        // state during it. The finally block clears it and pushes again even when Remove or Save
        // throws.
        IsSaving = true;
        PushUpdates();

		// There is no catch, so an exception leaves the method before the success event. Both the
		// event and the true result therefore mean the removal was saved.
		try
		{
			var feature = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>();
            var repository = feature.GetContext().ContactRepository;
			// Entity must be set before this call; the ! only silences the nullable warning, so a
			// null is passed to Remove as it is.
			repository.Remove(Entity!);
			repository.Save();

			// Raise event that item was changed
			ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = "Contact removed successfully."});
		}
		finally
		{
			IsSaving = false;
			PushUpdates();
		}

        return true;
    }

	public override bool SaveRecord(EngineContactEditVM? model = null)
    {
		IsSaving = true;
        PushUpdates();

		try
		{
            var feature = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>();
            var repository = feature.GetContext().ContactRepository;

            // Runs inside the try, so a failure while copying still clears IsSaving. It runs
            // before Add or Update so the repository gets the current form values.
            UpdateEntity();

            // IsAdd chooses between adding a new contact and updating an existing one; both paths
            // share the single Save below.
            if (IsAdd)
            {
                repository.Add(Entity!);
            }
            else
            {
                repository.Update(Entity!);
            }

            repository.Save();

			// Only reached when Save did not throw, so tracking is reset to the values that were
			// actually persisted.
			ResetTracking(this);

			// Read after Save, so _guid holds the guid the entity carries once it has been added
			// or updated.
			_guid = Entity!.Guid;

			// Raise event that item was changed
			ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = "Contact saved successfully." });
		}
		finally
		{
			IsSaving = false;
			PushUpdates();
		}

        return true;
	}
	#endregion
}
