/*
 * Checks pure rules with fixed inputs. These are the date range bounds, the route point DateInfo
 * gives a route and a date, language switching and fallback in I18n, and the asset names and sizes
 * AssetsToLoad lists per bundle key.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>The rules the jobs rest on: date ranges, the route point of a date, languages and bundle contents.</summary>
public class RulesTests : TestHost {

	[Fact]
	public void DateRangeIncludesBothBoundsAndWholeRangesOnly() {
		DateRange range = new DateRange(new DateTime(2017, 12, 4), new DateTime(2017, 12, 10));

		Assert.True(range.Includes(new DateTime(2017, 12, 4)));
		Assert.True(range.Includes(new DateTime(2017, 12, 10)));
		// A time later on the end day is outside, so the bounds are whole timestamps at midnight,
		// not whole days.
		Assert.False(range.Includes(new DateTime(2017, 12, 10, 17, 0, 0)));
		Assert.False(range.Includes(new DateTime(2017, 12, 3, 23, 59, 59)));
		// A range holds another only when both of its ends lie inside; ending one day late fails.
		Assert.True(range.Includes(new DateRange(new DateTime(2017, 12, 5), new DateTime(2017, 12, 10))));
		Assert.False(range.Includes(new DateRange(new DateTime(2017, 12, 5), new DateTime(2017, 12, 11))));
	}

	[Fact]
	public void DateInfoGivesTheRoutePointOfADate() {
		DateInfo info = DateInfo.GetInstance();

		// Returns the point index on route 3 or 1 for a date, and -1 outside the route's dates.
		Assert.Equal(0, info.Includes(3, new DateTime(2017, 7, 24)));
		Assert.Equal(4, info.Includes(3, new DateTime(2017, 12, 24)));
		Assert.Equal(1, info.Includes(1, new DateTime(2017, 12, 4)));
		Assert.Equal(5, info.Includes(1, new DateTime(2018, 1, 5)));
		Assert.Equal(-1, info.Includes(3, new DateTime(2017, 12, 25)));
		Assert.Equal(-1, info.Includes(1, new DateTime(2017, 7, 23)));
		// Route 2 has no entry, so it throws rather than returning -1.
		Assert.Throws<KeyNotFoundException>(() => info.Includes(2, new DateTime(2017, 12, 4)));
	}

	[Fact]
	public void I18nLoadsALanguageAndRefusesAnUnknownOne() {
		I18n i18n = I18n.GetInstance();

		i18n.SetLanguage("es");
		Assert.Equal("No hay conexión a internet.", i18n.Translate("ML_NoConnection"));
		i18n.SetLanguage("en");
		Assert.Equal("There is no internet connection.", i18n.Translate("ML_NoConnection"));

		// An unknown language keeps English in place; an unknown key translates to null.
		i18n.SetLanguage("fr");
		Assert.Equal("en", i18n.GetLanguage());
		Assert.Equal("There is no internet connection.", i18n.Translate("ML_NoConnection"));
		Assert.Null(i18n.Translate("NoSuchKey"));
	}

	[Fact]
	public void AssetsToLoadListsEachBundlesAssetsAndSizes() {
		// Asset names are checked in lower case, and an unknown bundle key lists nothing.
		Assert.True(AssetsToLoad.CheckLoadAsset("3_0", "laponiaar.prefab"));
		Assert.False(AssetsToLoad.CheckLoadAsset("3_0", "pragaar.prefab"));
		Assert.False(AssetsToLoad.CheckLoadAsset("9_9", "laponiaar.prefab"));

		Assert.Equal(0.0427f, AssetsToLoad.CheckSizeAsset("3_0"));
		// An unknown key reports a size of -1.
		Assert.Equal(-1f, AssetsToLoad.CheckSizeAsset("2"));
	}
}
