/*
 * Builds the recent-edits shortcut. For each SmartFilterNodeModel child it creates a
 * RecentEditNodeViewModel and loads into that child model the parent's images whose
 * LastEditTimestamp falls inside the child's window. The window is chosen by the child's
 * Identifier: today, week and month compare elapsed seconds against 1, 7 and 30 days, and
 * yesterday compares calendar dates. All windows are measured from one time captured at
 * construction. Children are populated once, from the constructor.
 */
namespace Sydalin.DAM.Library.ViewModels.Shortcuts
{
  using System;
  using System.Collections.Generic;
  using Common.Core.Helpers;
  using Common.Infrastructure.ApplicationEnvironment;
  using Sydalin.DAM.Core.Models;
  using Sydalin.DAM.Core.Models.Nodes;
  using System.Linq;

  internal class RecentEditsFolderViewModel : ShortcutNodeViewModel
  {
    private const string TODAY = "recent_edits_today";
    private const string WEEK = "recent_edits_week";
    private const string MONTH = "recent_edits_month";
    private const string YESTERDAY = "recent_edits_yesterday";
    private readonly double _oneDayDelta = TimeSpan.FromDays(1).TotalSeconds;
    private readonly double _weekDelta = TimeSpan.FromDays(7).TotalSeconds;
    private readonly double _monthDelta = TimeSpan.FromDays(30).TotalSeconds;
    /// <summary>
    /// Reference time for every window. It is set by a field initializer, so it already holds a
    /// value when the constructor calls Init.
    /// </summary>
    private readonly DateTime _initialDateTime = DateTime.Now;

    public RecentEditsFolderViewModel( SmartFilterNodeModel smartFilterModel, NodeViewModel parent, IDispatcher dispatcher ) : base(smartFilterModel, parent, dispatcher)
    {
      Init(smartFilterModel);
    }

    private void Init( SmartFilterNodeModel smartFilterModel )
    {
      PopulateWithChildNodes(this);
    }

    internal override void PopulateWithChildNodes( NodeViewModel parentNode )
    {
      foreach( var recentEditModel in parentNode.Model.Children.OfType<SmartFilterNodeModel>() )
      {
        var nodeViewModel = new RecentEditNodeViewModel(recentEditModel, parentNode, Dispatcher);
        GetImagesForNode( recentEditModel, parentNode.Model.Images );
        AddChild( nodeViewModel, false );
      }
    }

    private void GetImagesForNode(SmartFilterNodeModel recentEditModel, IReadOnlyCollection<IDAMImageModel> parentNodeImages)
    {
      // An Identifier matching none of the four constants loads no images, though its node is
      // still added.
      switch( recentEditModel.Identifier )
      {
        case TODAY:
          recentEditModel.AddChildImageModels( parentNodeImages.Where( image => ValidateEditedImagesDelta( image, _oneDayDelta ) ), true );
          break;
        case WEEK:
          recentEditModel.AddChildImageModels( parentNodeImages.Where( image => ValidateEditedImagesDelta( image, _weekDelta ) ), true );
          break;
        case MONTH:
          recentEditModel.AddChildImageModels( parentNodeImages.Where( image => ValidateEditedImagesDelta( image, _monthDelta ) ), true );
          break;
        case YESTERDAY:
          recentEditModel.AddChildImageModels( parentNodeImages.Where( ValidateEditedImagesYesterday ), true );
          break;
      }
    }
     
    private bool ValidateEditedImagesYesterday(IDAMImageModel imageModel)
    {
      DateTime time = DateTimeHelper.GetDateTimeFromUnixSeconds(imageModel.LastEditTimestamp);
      // Only the dates are compared. With a reference of day N at 09:00, an edit at 23:59 on day
      // N-1 is exactly one day earlier and passes. An edit on day N gives zero and fails.
      TimeSpan timeSpan = this._initialDateTime.Date - time.Date;
      return timeSpan.CompareTo(TimeSpan.FromDays(1.0)) == 0;
    }

    private bool ValidateEditedImagesDelta( IDAMImageModel imageModel, double lastEditDelta )
    {
      var dateForFilter = DateTimeHelper.GetUnixTimeSeconds(_initialDateTime);
      var lastEditDate = imageModel.LastEditTimestamp;
      // Example: a reference of 1,000,000 seconds and an edit at 950,000 give 50,000, which is
      // under the one-day 86,400, so the image counts for today. An edit after the reference gives
      // a negative difference and also passes.
      var totalSeconds = dateForFilter - lastEditDate;
      return totalSeconds < lastEditDelta;
    }
  }
}
