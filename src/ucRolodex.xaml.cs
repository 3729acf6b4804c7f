#region Using Directives

using System;
using System.Collections.Generic;

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Facebook.Components;
using Facebook;

#endregion

namespace FacebookRolodex
{
	/// <summary>
	/// Rolodex User Control
	/// </summary>
	public partial class ucRolodex : UserControl
	{
		#region Fields

		private List<Facebook.User> _friends = null;

		private int _goToIndex = 0;
		private int _currentIndex = 0;
		private int _flipCounter = 0;

		private Storyboard _flipDownStoryboard = null;
		private Storyboard _flipUpStoryboard = null;

		private StackPanel _currentCard = null;
		private StackPanel _nextCard = null;
		#endregion

		public ucRolodex()
		{
			// Required to initialize variables
			InitializeComponent();

			// The storyboards and card panels must be fetched before LoadRolodex, because setting
			// Friends calls UpdateCards, which writes to both panels.
			_flipDownStoryboard = Resources[@"FlipDown"] as Storyboard;
			_flipUpStoryboard = Resources[@"FlipUp"] as Storyboard;

			_currentCard = Resources[@"rolodexCurrentCard"] as StackPanel;
			_nextCard = Resources[@"rolodexNextCard"] as StackPanel;

			LoadRolodex();

			UpdateCards();
		}

		#region Properties
		public List<Facebook.User> Friends
		{
			get
			{
				return _friends;
			}
			set
			{
				_friends = value;

				// A null list throws here, because UpdateCards reads CurrentFriend at once; an
				// empty one leaves both cards blank.
				UpdateCards();
			}
		}

		/// <summary>
		/// Gets the Facebook Friend for the current index
		/// </summary>
		public User CurrentFriend
		{
			get
			{
				// GetNextIndex(0) maps an index left past the end of a shorter list to 0.
				return _friends.Count > 0 ? _friends[GetNextIndex(0)] : null;
			}
		}

		/// <summary>
		/// Gets the Facebook Friend for the next index
		/// </summary>
		public User NextFriend
		{
			get
			{
				return _friends.Count > 0 ? _friends[GetNextIndex(1)] : null;
			}
		}

		/// <summary>
		/// Gets the Facebook Friend for the previous index
		/// </summary>
		public User PreviousFriend
		{
			get
			{
				return _friends.Count > 0 ? _friends[GetNextIndex(-1)] : null;
			}
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Resets the flip down storyboard
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected void ResetFlipDown(object sender, EventArgs e)
		{
			// Runs after each FlipDown completion, once the index has moved, so both cards show
			// the new position.
			_currentCard.DataContext = CurrentFriend;
			_nextCard.DataContext = NextFriend;
		}

		/// <summary>
		/// Resets the flip up storyboard
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected void ResetFlipUp(object sender, EventArgs e)
		{

		}

		#endregion

		#region Private methods
		private void LoadRolodex()
		{
			FacebookService facebookService = new FacebookService();
			facebookService.ApplicationKey = "YOUR_APPLICATION_KEY";
			facebookService.Secret = "YOUR_APPLICATION_SECRET";

			System.Collections.ObjectModel.Collection<Facebook.User> unsortedFriends = facebookService.GetFriends();
			List<Facebook.User> sortedFriends = new List<User>(unsortedFriends);
			sortedFriends.Sort(CompareByName);
			this.Friends = sortedFriends;
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			OnNextCard();
			this._flipDownStoryboard.Begin(this, HandoffBehavior.Compose, true);
		}

		private void btnPrevious_Click(object sender, EventArgs e)
		{
			OnPreviousCard();
		}

		private void Letter_Click(object sender, EventArgs e)
		{
			Button letterButton = sender as Button;

			if (letterButton != null && _friends.Count > 0)
			{
				// Relies on the XAML button names being "btn" plus one letter, so "btnQ" gives
				// "Q"; renaming a button changes the letter passed on.
				string letter = letterButton.Name.Substring(3); //Remove the 3 character label for the Alpha Button Name

				OnJumpToLetter(letter);
			}
		}

		private void OnJumpToLetter(string letter)
		{
			_flipCounter = CalculateMoveCount(letter);

			// One iteration per Begin means Completed fires after every flip, and the continue
			// handlers drive the run.
			this._flipDownStoryboard.RepeatBehavior = new RepeatBehavior(1);
			this._flipDownStoryboard.SpeedRatio = 8;
			this._flipUpStoryboard.RepeatBehavior = new RepeatBehavior(1);
			this._flipUpStoryboard.SpeedRatio = 8;

			// A letter clicked while a jump still runs drops that jump's handler, so only the
			// new jump's handler moves the index.
			this._flipDownStoryboard.Completed -= this.ContinueMultiFlipDown;
			this._flipUpStoryboard.Completed -= this.ContinueMultiFlipUp;

			if (_flipCounter > 0)
			{
				_flipCounter = FindFriendFlipCount(letter, true);
				if (_flipCounter > 10)
					this._flipDownStoryboard.SpeedRatio = 15;
				// The initial Begin only animates. The index moves once per completion while the
				// counter is positive, and the handler removes itself at zero.
				this._flipDownStoryboard.Completed += this.ContinueMultiFlipDown;
				this._flipDownStoryboard.Begin(this, HandoffBehavior.Compose, true);
			}
			else if (_flipCounter < 0)
			{
				_flipCounter = FindFriendFlipCount(letter, false);
				if (_flipCounter > 10)
					this._flipUpStoryboard.SpeedRatio = 15;
				this._flipUpStoryboard.Completed += this.ContinueMultiFlipUp;
				this._flipUpStoryboard.Begin(this, HandoffBehavior.Compose, true);
			}
		}

		private int FindFriendFlipCount(string letter, bool forwardFlip)
		{
			int currentPosition = 0;
			bool hasReachedLetter = false;
			int flipCount = 0;

			// Uses the first ASCII byte, so case matters and non-ASCII initials become '?'. An
			// empty Name throws here.
			int letterCode = System.Text.Encoding.ASCII.GetBytes(letter)[0];
			int nameCode = System.Text.Encoding.ASCII.GetBytes(this.CurrentFriend.Name)[0];

			foreach (Facebook.User friend in this._friends)
			{
				if (forwardFlip && letterCode > nameCode)
				{
					if (currentPosition > _currentIndex && !hasReachedLetter)
						flipCount++;
				}
				else if (forwardFlip && letterCode < nameCode)
				{
					if (((!hasReachedLetter && currentPosition < _currentIndex) || 
							(hasReachedLetter && currentPosition > _currentIndex)))
						flipCount++;
				}

				// Once a friend's initial reaches the letter, hasReachedLetter stays true, so the
				// count assumes _friends is sorted.
				if (System.Text.Encoding.ASCII.GetBytes(friend.Name)[0] >= System.Text.Encoding.ASCII.GetBytes(letter)[0])
				{
					hasReachedLetter = true;
				}

				if (!forwardFlip && letterCode > nameCode)
				{
					if (((!hasReachedLetter && currentPosition < _currentIndex) ||
							(hasReachedLetter && currentPosition > _currentIndex)))
						flipCount++;
				}
				else if (!forwardFlip && letterCode < nameCode)
				{
					if (hasReachedLetter && currentPosition < _currentIndex)
						flipCount++;
				}

				currentPosition++;
			}

			return flipCount;
		}

		/// <summary>
		/// Continues the multi flip down.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void ContinueMultiFlipDown(object sender, EventArgs e)
		{
			if (this._flipCounter > 0)
			{
				this._flipCounter--;
				this.OnNextCard();
				this._flipDownStoryboard.Begin(this, HandoffBehavior.Compose, true);
			}
			else
			{
				this._flipDownStoryboard.Completed -= this.ContinueMultiFlipDown;
				// Leaves the storyboard at speed 3 for later single flips.
				this._flipDownStoryboard.SpeedRatio = 3;
			}
		}
		/// <summary>
		/// Continues the multi flip up.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void ContinueMultiFlipUp(object sender, EventArgs e)
		{
			if (this._flipCounter > 0)
			{
				this._flipCounter--;
				this.OnPreviousCard();
				this._flipUpStoryboard.Begin(this, HandoffBehavior.Compose, true);
			}
			else
			{
				this._flipUpStoryboard.Completed -= this.ContinueMultiFlipUp;
				this._flipUpStoryboard.SpeedRatio = 3;
			}
		}

		private void OnNextCard()
		{
			_currentIndex = GetNextIndex(1);
		}

		private void OnPreviousCard()
		{
			_currentIndex = GetNextIndex(-1);

			//Update data contexts
			this._currentCard.DataContext = CurrentFriend;
			this._nextCard.DataContext = NextFriend;
		}

		private static int CompareByName(Facebook.User x, Facebook.User y)
		{
			// string.Compare is culture-sensitive, so this order can differ from the byte codes
			// the jump logic compares.
			return string.Compare(x.Name, y.Name);
		}

		/// <summary>
		/// Updates the bindings of the current and next cards
		/// </summary>
		private void UpdateCards()
		{
			//Update the data contexts
			_currentCard.DataContext = CurrentFriend;
			_nextCard.DataContext = NextFriend;
		}

		private int GetNextIndex(int direction)
		{
			// Wraps at both ends: with 5 friends, index 4 with +1 gives 0, and index 0 with -1
			// gives 4. With an empty list the friend properties give null and index nothing.
			if (_currentIndex + direction >= _friends.Count)
				return 0;
			else if (_currentIndex + direction < 0)
				return _friends.Count - 1;
			return _currentIndex + direction;
		}

		private int CalculateMoveCount(string letter)
		{
			int letterCode = System.Text.Encoding.ASCII.GetBytes(letter)[0];
			int nameCode = System.Text.Encoding.ASCII.GetBytes(this.CurrentFriend.Name)[0];
			int moveCount = 0;

			if (letterCode == nameCode)
				moveCount = 0;
			else if (letterCode > nameCode)
			{
				// Only the sign is used by OnJumpToLetter. Name "B" (66) with letter "X" (88)
				// gives 22, over 13, so -4 and a backward jump.
				moveCount = letterCode - nameCode;
				if (moveCount > 13)
				{
					//Quicker to move in the reverse direction
					moveCount = -26 + moveCount;
				}
			}
			else if (letterCode < nameCode)
			{
				moveCount = nameCode - letterCode;
				// Name "X" with letter "B" gives 22, so 26 - 22 = 4 and a forward jump; "D" with
				// "B" gives -2.
				if (moveCount > 13)
				{
					//Quicker to move in the reverse direction
					moveCount = 26 - moveCount;
				}
				else
					//Moving in reverse
					moveCount = -moveCount;
			}

			return moveCount;
		}
		#endregion
	}
}
