/*
 * Builds self-contained HTML pages, and JavaScript snippets to run in them later, that show
 * property pins on a 2GIS map inside a mobile web view. The two older methods use the DG 2.0 API,
 * which takes [lat, lon]. The mapgl methods write [lon, lat]. The pin-list methods turn each
 * MapSearchResultItemViewModel into a marker literal whose label joins the escaped title, a summed
 * flat count and a type-dependent minimum-cost suffix; a marker click hands a query-style message
 * to an Android or iOS bridge. MapGLWithPinsAndUserLocation creates page-level map, circle,
 * userMarker, markers and clusterer bindings, and UpdateUserPositionJavascript, UpdateCyrcleRadius
 * and UpdateMarkers later act on those bindings, so their snippets only work once that page has
 * loaded. Coordinates and zoom levels go through CoordToString so they are written with a dot
 * decimal separator.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Map;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.SearchResults.Search;

namespace DorraVex.Core.Helpers
{
    /// <summary>
    /// Holds no mutable state; each method only builds and returns a string from its arguments and
    /// the constants below.
    /// </summary>
    public static class DoubleGisHelper
    {
        /// <summary>
        /// Written as the key option of each mapgl.Map page built here; the two DG 2.0 pages do not
        /// use it.
        /// </summary>
        private const string GlKey = "YOUR_2GIS_MAPGL_KEY";
        /// <summary>
        /// Prefix of the message a marker click hands to the native bridge, followed by a title and
        /// objectId query that the page script builds at click time; the page itself never requests
        /// this address.
        /// </summary>
        public const string NavigateUrl = "https://api.realtymaps.example/agentpn";
        /// <summary>
        /// Prefix of the message sent to the native bridge when the user taps the map in the page
        /// from MapGLWithPinsAndUserLocation, followed by a latLong query holding the tapped point.
        /// </summary>
        public const string MoveCircleUrl = "https://api.realtymaps.example/movecircle";

        /// <summary>
        /// Produces a full-screen DG 2.0 page centred on one point at zoom 16, with a single
        /// 152x180 icon marker on that point and the zoom and fullscreen controls hidden. The DG
        /// API takes [lat, lon], so latitude is written first in both the center and the marker,
        /// unlike the mapgl methods further down.
        /// </summary>
        [Obsolete("Этот метод устарел")]
        public static string MapWithPin(double lat, double lon, string pinUrl)
        {
            var pinUrl2x = pinUrl.Replace(".png", "@2x.png");
            // string.Format fills placeholders 0 to 5, and every JavaScript and CSS brace is
            // doubled so Format emits it literally. Latitude and longitude are each passed twice
            // because the center and the marker use separate placeholders.
            return string.Format(@"<!DOCTYPE html>
                        <html>
                            <head>
                                <script src='https://maps.api.2gis.ru/2.0/loader.js?pkg=full'></script>
                                <script type='text/javascript'>
                                    var map;
                                    DG.then(function () {{
                                        var icon = DG.icon({{
                                            iconUrl: '{0}',
                                            iconRetinaUrl: '{1}',
                                            iconSize: [152, 180]
                                        }});
                                        map = DG.map('map', {{
                                            center: [{2}, {3}],
                                            zoom: 16,
                                            fullscreenControl: false,
                                            zoomControl: false
                                        }});
                                        DG.marker([{4}, {5}], {{icon:icon}}).addTo(map);
                                    }});
                                </script>
                                <style>
                                div {{
                                    height: 100vh;
                                }}
                        </style>
                            </head>
                            <body>
                                <div id='map' style='width:100%;'></div>
                            </body>
                        </html>", pinUrl, pinUrl2x, lat.CoordToString(), lon.CoordToString(), lat.CoordToString(), lon.CoordToString());
        }

        /// <summary>
        /// Produces a DG 2.0 page centred on the given point at zoom 13 whose pins are grouped by
        /// the Leaflet markercluster plugin. Clusters are drawn as 150 px white circles with a red
        /// border and red count text, and every pin uses the same icon.
        /// </summary>
        [Obsolete("Этот метод устарел")]
        public static string MapWithPins(double centerLat, double centerLon, List<MapSearchResultItemViewModel> pins, string pinUrl)
        {
            // Same retina-URL derivation as MapWithPin.
            var pinUrl2x = pinUrl.Replace(".png", "@2x.png");
            // Collects one markers.addLayer statement per pin. The concatenated statements go into
            // placeholder 4 inside the callback that creates the cluster group, so they run only
            // after markers exists. An empty pins list leaves an empty cluster group on the map.
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var pin in pins)
            {
                // Pins are written [lat, lon] for the DG API, with no separator needed between
                // statements because each ends in a semicolon.
                stringBuilder.Append(string.Format(@"markers.addLayer(DG.marker([{0}, {1}], {{icon:icon}}));", pin.Latitude.CoordToString(), pin.Longitude.CoordToString()));
            }
            // The plugin is loaded through DG.plugin in the first then, and the map, icon and
            // cluster group are created in the second, so the cluster code is present before
            // DG.markerClusterGroup is called. Passing the StringBuilder as an argument makes
            // Format call its ToString. The quotes around Helvetica Neue are doubled because this
            // is a verbatim string.
            return string.Format(@"<!DOCTYPE html>
                        <html>
                            <head>
                                <script src='https://maps.api.2gis.ru/2.0/loader.js?pkg=full'></script>
                                <link rel='stylesheet' href='https://unpkg.com/leaflet.markercluster@1.4.1/dist/MarkerCluster.css' />
                                <script type='text/javascript'>
                                    var map;
                                    DG.then(function() {{
                                         return DG.plugin('https://unpkg.com/leaflet.markercluster@1.4.1/dist/leaflet.markercluster.js');
                                       }}).then(function () {{
                                        map = DG.map('map', {{
                                            center: [{0}, {1}],
                                            zoom: 13,
                                            fullscreenControl: false,
                                            zoomControl: false
                                        }});
                                        var icon = DG.icon({{
                                            iconUrl: '{2}',
                                            iconRetinaUrl: '{3}',
                                            iconSize: [152, 180]
                                        }});
                                        var markers = DG.markerClusterGroup();
                                        {4}
                                        map.addLayer(markers);
                                    }});
                                </script>
                                <style>
                                div {{
                                    height: 100vh;
                                }}
                                .marker-cluster-small div {{
                                    background-color: #fff;
                                    border: 3px solid #FC1733;
	                                }}
                                .marker-cluster-medium div {{
                                    background-color: #fff;
                                    border: 3px solid #FC1733;
	                                }}
                                .marker-cluster-large div {{
                                    background-color: #fff;
                                    border: 3px solid #FC1733;
	                                }}
                                .marker-cluster {{
                                    background-clip: padding-box;
	                                border-radius: 100px;
	                                }}
                                .marker-cluster div {{
                                    width: 150px;
	                                height: 150px;
	                                margin-left: 25px;
	                                margin-top: 25px;
	                                text-align: center;
	                                border-radius: 75px;
	                                font: 72px ""Helvetica Neue"", Arial, Helvetica, sans-serif;
                                    color:#FC1733;
                                    }}
                                .marker-cluster span
                                   {{
                                      line-height: 150px;
                                   }}
                        </style>
                            </head>
                            <body>
                                <div id='map' style='width:100%;'></div>
                            </body>
                        </html>", centerLat.CoordToString(), centerLon.CoordToString(), pinUrl, pinUrl2x, stringBuilder);
        }

        /// <summary>
        /// Produces a full-screen mapgl page at zoom 15 with one marker at the point and a text
        /// label drawn on a stretchable background image, plus a ruler control that starts
        /// disabled. mapgl takes [lon, lat], so longitude is written first in both the center and
        /// the marker.
        /// </summary>
        public static string MapGLWithPin(double lat, double lon, string label)
        {
            // The label goes through EscapeJsString because it lands inside a single-quoted
            // JavaScript literal within an inline script; a null label comes back as null and
            // interpolates as an empty string.
            return $@"<!DOCTYPE html>
                        <html lang='ru'>
                        <head>
                            <meta charset='UTF-8' />
                            <meta name='viewport' content='width=device-width, initial-scale=1.0' />
                               <style>
                                    html,
                                    body,
                                    #container {{
                                        margin: 0;
                                        width: 100%;
                                        height: 100%;
                                        overflow: hidden;
                                    }}
                                </style>
                            </head>
                            <body>
                                <div id='container'></div>
                                <script src='https://mapgl.2gis.com/api/js/v1'></script>
                                <script src='https://unpkg.com/@2gis/mapgl-ruler@^2/dist/ruler.js'></script>
                                <script>
                                    const map = new mapgl.Map('container', {{
                                            center: [{lon.CoordToString()}, {lat.CoordToString()}],
                                            zoom: 15,
                                            key: '{GlKey}',
                                            lang: 'ru'
                                        }});
                                    const ruler = new mapgl.RulerControl(map, {{position: 'centerRight', mode:'polyline', enabled:false }});
                                    const marker = new mapgl.Marker(map, {{
                                        coordinates: [{lon.CoordToString()}, {lat.CoordToString()}],
                                        icon: 'https://api.realtymaps.example/images/doublegispin.svg',
                                        label: {{ text:'{EscapeJsString(label)}', fontSize: 11, relativeAnchor: [0, 0.5], offset: [24, -4], image: {{
                                            url: 'https://api.realtymaps.example/images/rectangle_2.svg',
                                            size: [100, 50],
                                            stretchX: [
                                                [10, 30],
                                                [50, 90],
                                            ],
                                            stretchY: [[10, 30]],
                                            padding: [6, 6, 6, 6]
                                        }} }}
                                    }});
                                 </script>
                            </body>
                        </html>";
        }

        /// <summary>
        /// Produces the clustered mapgl page for a list of pins, centred on their spherical mean
        /// and opened at zoom 10 with pitch, rotation and scroll zoom turned off. Each pin becomes
        /// a marker object whose data carries its label text and ObjectId. Clicking a single
        /// marker, not a cluster, passes NavigateUrl with those two values to the native bridge
        /// chosen by isAndroid.
        /// </summary>
        public static string MapGLWithPins(List<MapSearchResultItemViewModel> pins, List<SvgEntity> svgs, bool isAndroid = false)
        {
            // Pins are projected to CoordinatesEntity only to compute the centre. A single pin
            // gives its own coordinates, and an empty list gives NaN for both values.
            var centerCoordinates = GetCentralGeoCoordinate(pins.Select(x => new CoordinatesEntity() { Longitude = x.Longitude, Latitude = x.Latitude }).ToList());
            StringBuilder pinsString = new StringBuilder();
            foreach (var pin in pins)
            {
                // In this interpolated verbatim string the doubled braces become single ones, so
                // template is the composite format {0}\n {1}. The \n stays as a backslash and an
                // n, which the JavaScript literal later reads as a line break inside the label.
                string template = $@"{{0}}\n {{1}}";
                // Single quotes in the title are first turned into double quotes and then escaped.
                // O'Hara ends up in the page source as O\"Hara and shows as O"Hara. A null title
                // stays null through both steps.
                var newTitle = EscapeJsString(pin.Title?.Replace("'", "\""));
                // The second label line is the sum of Count over FlatsParams. If LifeBlockEntity
                // or FlatsParams is null, the sum is null and Format writes nothing there.
                // Example: title Tower with counts 3 and 5 gives Tower\n 8.
                var title = string.Format(template, newTitle, pin.LifeBlockEntity?.FlatsParams?.Sum(x => x.Count));
                // New buildings get a suffix chosen by property type, with the minimum cost
                // formatted by ToCostMlnString. A property type other than Flat, Parking or
                // Storage gets no suffix.
                if (pin.BuildingType == BuildingType.New)
                {
                    if (pin.LifeBlockEntity.PropertyType == PropertyType.Flat)
                    {
                        title = title + " кв. от " + pin.LifeBlockEntity?.CostMin.ToCostMlnString() + " млн";
                    }
                    if (pin.LifeBlockEntity.PropertyType == PropertyType.Parking)
                    {
                        title = title + " м/м от " + pin.LifeBlockEntity?.CostMin.ToCostMlnString() + " млн";
                    }
                    if (pin.LifeBlockEntity.PropertyType == PropertyType.Storage)
                    {
                        title = title + " кл. от " + pin.LifeBlockEntity?.CostMin.ToCostMlnString() + " млн";
                    }
                }
                else
                {
                    // Every building type other than New gets this one suffix, whatever its
                    // property type.
                    title = title + " пом. от " + pin.LifeBlockEntity?.CostMin.ToCostMlnString() + " млн";
                }
                // Each pin becomes a JavaScript object literal ending in a comma; the
                // concatenation sits inside an array literal, where a trailing comma after the
                // last object is allowed and an empty list gives an empty array. title is used
                // twice, as the visible label and as the text data field the click handler puts
                // into the message. ObjectId is written without quotes, so the page reads it as a
                // bare JavaScript expression.
                pinsString.Append("{" + $@"coordinates: [{pin.Longitude.CoordToString()}, {pin.Latitude.CoordToString()}],
                                    icon: 'https://api.realtymaps.example/images/doublegispin.svg', 
                                    label: {{ text:'{title}', minZoom: 11, fontSize: 11, relativeAnchor: [0, 0.5], offset: [24, -4], image: {{
                                        url: 'https://api.realtymaps.example/images/rectangle_2.svg',
                                        size: [100, 50],
                                        stretchX: [
                                            [10, 30],
                                            [50, 90],
                                        ],
                                        stretchY: [[10, 30]],
                                        padding: [6, 6, 6, 6]
                                    }} }},
                                    text: '{title}',
                                    objectId:{pin.ObjectId}
                                    }},");
            }

            // Android pages call doubleGis.NavigateToSectionScreen, a global the host web view has
            // to expose; every other page posts through the WKWebView message handler named
            // iosListener.
            string nativeMethod = isAndroid ? "doubleGis.NavigateToSectionScreen" : "window.webkit.messageHandlers.iosListener.postMessage";

            // Entries of svgMarkers are sized in the page by pixelValue, which is meters divided
            // by metersPerPixel, 40075017 times cos(latitude) over 2 to the power zoom+8. At
            // latitude 0 and zoom 15 that is about 4.78 m per pixel, so a 100 m wide item draws
            // about 21 px wide. item.coordinates[1] is the latitude because entries are [lon,
            // lat].
            var svgsString = new StringBuilder();
            // The script loads the marker array into a mapgl Clusterer and reports clicks on
            // individual markers. The message is assembled at click time from the marker's text
            // and objectId data by a JavaScript template literal, whose braces are doubled here to
            // survive C# interpolation. Every zoom event stores the new level in the page-level
            // zoom variable and reruns addSvgMarkers, which destroys the previous HTML markers
            // before creating resized ones, from zoom 15 upward. A function declaration is
            // hoisted, so calling addSvgMarkers before its definition works.
            return $@"<!DOCTYPE html>
                        <html lang='ru'>
                        <head>
                            <meta charset='UTF-8' />
                            <meta name='viewport' content='width=device-width, initial-scale=1.0' />
                               <style>
                                    html,
                                    body,
                                    #container {{
                                        margin: 0;
                                        width: 100%;
                                        height: 100%;
                                        overflow: hidden;
                                    }}
                                </style>
                            </head>
                            <body>
                                <div id='container'></div>
                                <script src='https://mapgl.2gis.com/api/js/v1'></script>
                                <script src='https://unpkg.com/@2gis/mapgl-clusterer@^1/dist/clustering.js'></script>
                                <script src='https://unpkg.com/@2gis/mapgl-ruler@^2/dist/ruler.js'></script>
                                <script>
                                    var zoom = 15;
                                    const map = new mapgl.Map('container', {{
                                            center: [{centerCoordinates.Longitude.CoordToString()}, {centerCoordinates.Latitude.CoordToString()}],
                                            zoom: 10,
                                            key: '{GlKey}',
                                            disablePitchByUserInteraction: true,
                                            disableRotationByUserInteraction: true,
                                            disableZoomOnScroll: true,
                                            lang: 'ru'
                                        }});

                                    const ruler = new mapgl.RulerControl(map, {{position: 'centerRight', mode:'polyline', enabled:false }});

                                    map.on('zoom', () => {{
                                            zoom = map.getZoom();
                                            addSvgMarkers();
                                    }});
                                    const markers = [
                                          {pinsString}
                                    ];
                                    const clusterer = new mapgl.Clusterer(map,{{clusterStyle: {{
                                        icon: 'https://api.realtymaps.example/images/doublegispin1.svg',
                                        labelColor: '#FC1733',
                                        labelFontSize: 17,
                                    }}}});

                                    clusterer.load(markers);
                                    clusterer.on('click', (event) => {{
                                        if(event.target.type == 'marker'){{
                                           var message = `{NavigateUrl}?title=${{event.target.data.text}}&objectId=${{event.target.data.objectId}}`;
                                           {nativeMethod}(message);
                                           ;
                                        }}
                                    }});

                                    const svgMarkers = [
                                          {svgsString}
                                    ];
                                    var htmlMarkers = [];
                                    addSvgMarkers();
                                    function addSvgMarkers(){{
                                       htmlMarkers.forEach((item) => {{
                                            item.destroy();
                                       }});
                                       htmlMarkers = [];
                                       svgMarkers.forEach((item) => {{
                                       var width = pixelValue(item.coordinates[1], item.width, zoom);
                                       var height = pixelValue(item.coordinates[1], item.height, zoom);
                                       var marker = new mapgl.HtmlMarker(map, {{
                                            coordinates: item.coordinates,
                                            html: '<div style=""background: url(' + item.icon + ') no-repeat; width:' + width + 'px; height: ' + height + 'px"" />',
                                            minZoom: 15
                                        }});
                                        htmlMarkers.push(marker);
                                      }});
                                    }}
									function metersPerPixel(latitude, zoomLevel) {{
                                      var earthCircumference = 40075017;
									  var latitudeRadians = latitude * (Math.PI/180);
									  return earthCircumference * Math.cos(latitudeRadians) / Math.pow(2, zoomLevel + 8);
									}};

									function pixelValue(latitude, meters, zoomLevel) {{
									  return meters / metersPerPixel(latitude, zoomLevel);
									}};
                                 </script>
                            </body>
                        </html>";
        }


        /// <summary>
        /// Formats with the current culture, then swaps every comma for a dot so the value can be
        /// written as a JavaScript number. In a culture with a comma decimal separator, 55.75
        /// prints as 55,75 and becomes 55.75.
        /// </summary>
        private static string CoordToString(this double value)
        {
            return value.ToString().Replace(",", ".");
        }

        /// <summary>
        /// Escapes a value for placement inside a single- or double-quoted JavaScript string
        /// literal in an inline script, and returns null for null. Each character is handled on its
        /// own, so the output is at least as long as the input.
        /// </summary>
        private static string EscapeJsString(string value)
        {
            if (value == null)
            {
                return null;
            }
            var sb = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '`': sb.Append("\\u0060"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '<': sb.Append("\\u003C"); break;
                    case '>': sb.Append("\\u003E"); break;
                    case '&': sb.Append("\\u0026"); break;
                    // U+2028 and U+2029 count as line terminators inside string literals for
                    // JavaScript engines older than ES2019, so they are written as escapes rather
                    // than raw.
                    case '\u2028': sb.Append("\\u2028"); break;
                    case '\u2029': sb.Append("\\u2029"); break;
                    default:
                        if (c < 0x20)
                        {
                            sb.Append("\\u").Append(((int)c).ToString("X4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the mean point of the coordinates on a sphere. Each point is turned into a unit
        /// vector, the vectors are averaged, and the average is converted back to latitude and
        /// longitude in degrees. Across the 180th meridian this differs from a plain average: (0,
        /// 179) and (0, -179) give a longitude of about 180 rather than 0.
        /// </summary>
        private static CoordinatesEntity GetCentralGeoCoordinate(IList<CoordinatesEntity> geoCoordinates)
        {
            // A single point is returned as the same object, skipping the trigonometry.
            if (geoCoordinates.Count == 1)
            {
                return geoCoordinates.Single();
            }

            double x = 0;
            double y = 0;
            double z = 0;

            foreach (var geoCoordinate in geoCoordinates)
            {
                // Degrees to radians; the three sums below add the unit-sphere point
                // cos(lat)cos(lon), cos(lat)sin(lon), sin(lat).
                var latitude = geoCoordinate.Latitude * Math.PI / 180;
                var longitude = geoCoordinate.Longitude * Math.PI / 180;

                x += Math.Cos(latitude) * Math.Cos(longitude);
                y += Math.Cos(latitude) * Math.Sin(longitude);
                z += Math.Sin(latitude);
            }

            // Dividing by the count averages the vectors; with no coordinates every division is
            // 0/0, so both returned values are NaN.
            var total = geoCoordinates.Count;

            x = x / total;
            y = y / total;
            z = z / total;

            // Atan2 recovers the longitude from the two horizontal components, and the latitude
            // from z against their horizontal length, both in radians before the conversion below.
            // Example: (0, 0) and (0, 90) average to (0.5, 0.5, 0), giving longitude 45 and
            // latitude 0.
            var centralLongitude = Math.Atan2(y, x);
            var centralSquareRoot = Math.Sqrt(x * x + y * y);
            var centralLatitude = Math.Atan2(z, centralSquareRoot);

            return new CoordinatesEntity()
            {
                Latitude = centralLatitude * 180 / Math.PI,
                Longitude = centralLongitude * 180 / Math.PI
            };
        }

        /// <summary>
        /// Produces the clustered mapgl page for a search around a user position. It is centred on
        /// coordinates at the zoom GetZoomForCircleRadius picks, and draws a circle of radius
        /// meters with a red outline and a fully transparent fill, plus a user-location marker. A
        /// tap on the map moves the marker, circle and centre to the tapped point and sends
        /// MoveCircleUrl with that point to the native bridge. Marker clicks send NavigateUrl as in
        /// MapGLWithPins.
        /// </summary>
        public static string MapGLWithPinsAndUserLocation(List<MapSearchResultItemViewModel> pins, CoordinatesEntity coordinates, int radius, bool isAndroid = false)
        {
            StringBuilder pinsString = new StringBuilder();

            foreach (var pin in pins)
            {
                string template = $@"{{0}}\n {{1}}";
                var newTitle = EscapeJsString(pin.Title?.Replace("'", "\""));
                var title = string.Format(template, newTitle, pin.LifeBlockEntity?.FlatsParams?.Sum(x => x.Count));
                // Labels are built as in MapGLWithPins except that there is no BuildingType check.
                // Every pin gets the Flat, Parking or Storage suffix that matches its property
                // type, and no suffix for any other type.
                if (pin.LifeBlockEntity.PropertyType == PropertyType.Flat)
                {
                    title = title + " кв. от " + pin.LifeBlockEntity?.CostMin.ToCostMlnString() + " млн";
                }
                if (pin.LifeBlockEntity.PropertyType == PropertyType.Parking)
                {
                    title = title + " м/м от " + pin.LifeBlockEntity?.CostMin.ToCostMlnString() + " млн";
                }
                if (pin.LifeBlockEntity.PropertyType == PropertyType.Storage)
                {
                    title = title + " кл. от " + pin.LifeBlockEntity?.CostMin.ToCostMlnString() + " млн";
                }
                // Same marker literal as MapGLWithPins, so the click handler reads the same text
                // and objectId data.
                pinsString.Append("{" + $@"coordinates: [{pin.Longitude.CoordToString()}, {pin.Latitude.CoordToString()}],
                                    icon: 'https://api.realtymaps.example/images/doublegispin.svg', 
                                    label: {{ text:'{title}', minZoom: 11, fontSize: 11, relativeAnchor: [0, 0.5], offset: [24, -4], image: {{
                                        url: 'https://api.realtymaps.example/images/rectangle_2.svg',
                                        size: [100, 50],
                                        stretchX: [
                                            [10, 30],
                                            [50, 90],
                                        ],
                                        stretchY: [[10, 30]],
                                        padding: [6, 6, 6, 6]
                                    }} }},
                                    text: '{title}',
                                    objectId:{pin.ObjectId}
                                    }},");
            }

            string nativeMethod = isAndroid ? "doubleGis.NavigateToSectionScreen" : "window.webkit.messageHandlers.iosListener.postMessage";

            StringBuilder svgMarker = new StringBuilder();

            // The tap handler reads the current radius from circle before destroying it, so the
            // new circle keeps the radius last set by UpdateCyrcleRadius. userMarker is a const
            // declared after the handlers; the handler touches it only when a tap fires, after the
            // whole script has run, so it is initialized by then. circle, markers and clusterer
            // are top-level let bindings, so later injected snippets can reassign or use them.
            // e.lngLat turns into lon,lat text inside the message.
            return $@"<!DOCTYPE html>
                        <html lang='ru'>
                        <head>
                            <meta charset='UTF-8' />
                            <meta name='viewport' content='width=device-width, initial-scale=1.0' />
                               <style>
                                    html,
                                    body,
                                    #container {{
                                        margin: 0;
                                        width: 100%;
                                        height: 100%;
                                        overflow: hidden;
                                    }}
                                </style>
                            </head>
                            <body>
                                <div id='container'></div>
                                <script src='https://mapgl.2gis.com/api/js/v1'></script>
                                <script src='https://unpkg.com/@2gis/mapgl-clusterer@^1/dist/clustering.js'></script>
                                <script src='https://unpkg.com/@2gis/mapgl-ruler@^2/dist/ruler.js'></script>
                                <script>
                                    var zoom = 14;
                                    const map = new mapgl.Map('container', {{
                                            center: [{coordinates.Longitude.CoordToString()}, {coordinates.Latitude.CoordToString()}],
                                            zoom: {GetZoomForCircleRadius(radius).CoordToString()},
                                            key: '{GlKey}',
                                            disablePitchByUserInteraction: true,
                                            disableRotationByUserInteraction: true,
                                            disableZoomOnScroll: true,
                                            lang: 'ru'
                                        }});

                                    const ruler = new mapgl.RulerControl(map, {{position: 'centerRight', mode:'polyline', enabled:false }});
                                    
                                    let circle = new mapgl.Circle(map, {{
                                        coordinates: [{coordinates.Longitude.CoordToString()}, {coordinates.Latitude.CoordToString()}],
                                        radius: {radius},
                                        strokeWidth: 1,
                                        strokeColor: '#fc1733',
                                        color: '#00000000',
                                        }});

                                    map.on('click', (e) => {{
                                           var message = `{MoveCircleUrl}?latLong=${{e.lngLat}}`;
                                           {nativeMethod}(message);
                                            userMarker.setCoordinates(e.lngLat)
                                            let radiusCircle = circle.options.radius;
                                            circle.destroy()
                                            circle = new mapgl.Circle(map, {{
                                            coordinates: e.lngLat,
                                            radius: radiusCircle,
                                            strokeWidth: 1,
                                            strokeColor: '#fc1733',
                                            color: '#00000000',
                                            }});
                                            map.setCenter(e.lngLat)
                                    }});

                                    map.on('zoom', () => {{
                                            zoom = map.getZoom();
                                            addSvgMarkers();
                                    }});
                                    let markers = [
                                          {pinsString}
                                    ];
                                    let clusterer = new mapgl.Clusterer(map,{{clusterStyle: {{
                                        icon: 'https://api.realtymaps.example/images/doublegispin1.svg',
                                        labelColor: '#FC1733',
                                        labelFontSize: 17,
                                    }}}});

                                    clusterer.load(markers);
                                    clusterer.on('click', (event) => {{
                                        if(event.target.type == 'marker'){{
                                           var message = `{NavigateUrl}?title=${{event.target.data.text}}&objectId=${{event.target.data.objectId}}`;
                                           {nativeMethod}(message);
                                           ;
                                        }}
                                    }});

                                    const svgMarkers = [
                                          {svgMarker}
                                    ];
                                    var htmlMarkers = [];
                                    addSvgMarkers();
                                    function addSvgMarkers(){{
                                       htmlMarkers.forEach((item) => {{
                                            item.destroy();
                                       }});
                                       htmlMarkers = [];
                                       svgMarkers.forEach((item) => {{
                                       var width = pixelValue(item.coordinates[1], item.width, zoom);
                                       var height = pixelValue(item.coordinates[1], item.height, zoom);
                                       var marker = new mapgl.HtmlMarker(map, {{
                                            coordinates: item.coordinates,
                                            html: '<div style=""background: url(' + item.icon + ') no-repeat; width:' + width + 'px; height: ' + height + 'px"" />',
                                            minZoom: 15
                                        }});
                                        htmlMarkers.push(marker);
                                      }});
                                    }}

                                    const userMarker = new mapgl.Marker(map, {{
                                        icon: 'https://api.realtymaps.example/images/user_pin.svg',
                                        coordinates: map.getCenter(),
                                    }});


									function metersPerPixel(latitude, zoomLevel) {{
                                      var earthCircumference = 40075017;
									  var latitudeRadians = latitude * (Math.PI/180);
									  return earthCircumference * Math.cos(latitudeRadians) / Math.pow(2, zoomLevel + 8);
									}};

									function pixelValue(latitude, meters, zoomLevel) {{
									  return meters / metersPerPixel(latitude, zoomLevel);
									}};
                                 </script>
                            </body>
                        </html>";
        }

        /// <summary>
        /// Returns statements to run in the page from MapGLWithPinsAndUserLocation. They move
        /// userMarker, set the zoom for radius, recentre the map, and replace circle with one of
        /// the given radius at the new point. The statements are separated only by line breaks, and
        /// circle must be a reassignable page-level binding, as that page declares it.
        /// </summary>
        public static string UpdateUserPositionJavascript(CoordinatesEntity coordinates, int radius)
        {
            return $@"userMarker.setCoordinates( [{coordinates.Longitude.CoordToString()}, {coordinates.Latitude.CoordToString()}])
                      map.setZoom({GetZoomForCircleRadius(radius).CoordToString()})
                      map.setCenter([{coordinates.Longitude.CoordToString()}, {coordinates.Latitude.CoordToString()}])
                      circle.destroy()
                      circle = new mapgl.Circle(map, {{
                      coordinates: [{coordinates.Longitude.CoordToString()}, {coordinates.Latitude.CoordToString()}],
                      radius: {radius},
                      strokeWidth: 1,
                      strokeColor: '#fc1733',
                      color: '#00000000',
                      }});";
        }

        /// <summary>
        /// Returns statements that set the zoom matching radius and replace the circle with one of
        /// that radius at the current map centre, leaving userMarker where it is. Like
        /// UpdateUserPositionJavascript, they use the page-level map and circle from
        /// MapGLWithPinsAndUserLocation.
        /// </summary>
        public static string UpdateCyrcleRadius(int radius)
        {
            return $@"map.setZoom({GetZoomForCircleRadius(radius).CoordToString()})
                      circle.destroy()
                      circle = new mapgl.Circle(map, {{
                      coordinates: map.getCenter(),
                      radius: {radius},
                      strokeWidth: 1,
                      strokeColor: '#fc1733',
                      color: '#00000000',
                      }});";
        }

        /// <summary>
        /// Maps the radii 1000, 3000, 5000, 10000 and 20000 meters to fixed zoom levels, lower for
        /// larger radii. Any other value, including one between these, falls back to 14. Example:
        /// 3000 gives 12.2, written as 12.2 by CoordToString, and 2500 gives 14.
        /// </summary>
        static double GetZoomForCircleRadius(int radius)
        {
            double zoom = 14;
            switch (radius)
            {
                case 1000:
                    zoom = 13.8;
                    break;
                case 3000:
                    zoom = 12.2;
                    break;
                case 5000:
                    zoom = 11.4;
                    break;
                case 10000:
                    zoom = 10.4;
                    break;
                case 20000:
                    zoom = 9.5;
                    break;
                default:
                    break;
            }
            return zoom;
        }

        /// <summary>
        /// Returns statements that replace the page's markers array with the given pins and hand it
        /// to clusterer.load. The code assigns to markers, so it needs a page that declares markers
        /// with let, as MapGLWithPinsAndUserLocation does. Labels follow that page's rule, with no
        /// BuildingType check.
        /// </summary>
        public static string UpdateMarkers(List<MapSearchResultItemViewModel> pins, bool isAndroid = false)
        {
            StringBuilder pinsString = new StringBuilder();

            foreach (var pin in pins)
            {
                // A plain verbatim string, so single braces here give the same {0}\n {1} format
                // that the interpolated versions get from doubled braces.
                string template = @"{0}\n {1}";
                var newTitle = EscapeJsString(pin.Title?.Replace("'", "\""));
                var title = string.Format(template, newTitle, pin.LifeBlockEntity?.FlatsParams?.Sum(x => x.Count));
                if(pin.LifeBlockEntity.PropertyType == PropertyType.Flat)
                {
                    title = title + " кв. от " + pin.LifeBlockEntity?.CostMin.ToCostMlnString() + " млн";
                }
                if (pin.LifeBlockEntity.PropertyType == PropertyType.Parking)
                {
                    title = title + " м/м от " + pin.LifeBlockEntity?.CostMin.ToCostMlnString() + " млн";
                }
                if (pin.LifeBlockEntity.PropertyType == PropertyType.Storage)
                {
                    title = title + " кл. от " + pin.LifeBlockEntity?.CostMin.ToCostMlnString() + " млн";
                }
                // Marker literals match those of the full page, so the click handler already
                // registered on clusterer still finds text and objectId in each marker's data
                // after the reload.
                pinsString.Append("{" + $@"coordinates: [{pin.Longitude.CoordToString()}, {pin.Latitude.CoordToString()}],
                                    icon: 'https://api.realtymaps.example/images/doublegispin.svg', 
                                    label: {{ text:'{title}', minZoom: 11, fontSize: 11, relativeAnchor: [0, 0.5], offset: [24, -4], image: {{
                                        url: 'https://api.realtymaps.example/images/rectangle_2.svg',
                                        size: [100, 50],
                                        stretchX: [
                                            [10, 30],
                                            [50, 90],
                                        ],
                                        stretchY: [[10, 30]],
                                        padding: [6, 6, 6, 6]
                                    }} }},
                                    text: '{title}',
                                    objectId:{pin.ObjectId}
                                    }},");
            }

            // The leading spaces only pad the snippet; the assignment must come before
            // clusterer.load so the clusterer receives the new array.
            return $@"              markers = [
                                          {pinsString}
                                    ];
                                    clusterer.load(markers);";
        }
    }
}
