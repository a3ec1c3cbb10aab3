// mapInterop: the live map on Leaflet (lib/leaflet). Tiles come from the internet; without it the
// map stays grey and the aircraft markers still show.
(function () {
    const tiles = {
        light: "https://{s}.basemaps.cartocdn.com/light_all/{z}/{x}/{y}{r}.png",
        dark: "https://{s}.basemaps.cartocdn.com/dark_all/{z}/{x}/{y}{r}.png"
    };
    const attribution = "&copy; OpenStreetMap contributors &copy; CARTO";
    const maps = {};

    function planeIcon(heading, isOwn, selected) {
        const classes = "map-plane" + (isOwn ? " map-plane--own" : "") + (selected ? " map-plane--selected" : "");
        return L.divIcon({
            className: "",
            iconSize: [28, 28],
            iconAnchor: [14, 14],
            html: `<div class="${classes}" style="transform: rotate(${heading}deg)">` +
                  '<svg viewBox="0 0 24 24" width="28" height="28"><path fill="currentColor" d="M21 16v-2l-8-5V3.5c0-.83-.67-1.5-1.5-1.5S10 2.67 10 3.5V9l-8 5v2l8-2.5V19l-2 1.5V22l3.5-1 3.5 1v-1.5L13 19v-5.5l8 2.5z"/></svg></div>'
        });
    }

    function redraw(state, id) {
        const m = state.markers[id];
        m.marker.setIcon(planeIcon(m.heading, m.isOwn, state.selected === id));
    }

    window.mapInterop = {
        init: function (mapId, lat, lng, zoom, isDark) {
            const map = L.map(mapId, { worldCopyJump: true }).setView([lat, lng], zoom);
            const layer = L.tileLayer(isDark ? tiles.dark : tiles.light, { attribution: attribution, maxZoom: 18 }).addTo(map);
            maps[mapId] = { map: map, layer: layer, markers: {}, selected: null, callback: null };
        },
        registerClickCallback: function (mapId, dotNetRef) {
            maps[mapId].callback = dotNetRef;
        },
        setTheme: function (mapId, isDark) {
            const state = maps[mapId];
            if (!state) return;
            state.layer.setUrl(isDark ? tiles.dark : tiles.light);
        },
        setMarker: function (mapId, id, lat, lng, heading, aircraftType, isOwn) {
            const state = maps[mapId];
            if (!state) return;
            let m = state.markers[id];
            if (!m) {
                const marker = L.marker([lat, lng], { title: aircraftType || (isOwn ? "You" : id), icon: planeIcon(heading || 0, isOwn, state.selected === id) }).addTo(state.map);
                marker.on("click", () => state.callback && state.callback.invokeMethodAsync("OnMarkerClicked", id));
                m = state.markers[id] = { marker: marker };
            }
            m.heading = heading || 0;
            m.isOwn = isOwn;
            m.marker.setLatLng([lat, lng]);
            redraw(state, id);
        },
        removeMarker: function (mapId, id) {
            const state = maps[mapId];
            if (!state || !state.markers[id]) return;
            state.markers[id].marker.remove();
            delete state.markers[id];
        },
        setSelected: function (mapId, id) {
            const state = maps[mapId];
            if (!state) return;
            const previous = state.selected;
            state.selected = id;
            if (previous && state.markers[previous]) redraw(state, previous);
            if (id && state.markers[id]) redraw(state, id);
        },
        panTo: function (mapId, lat, lng) {
            if (maps[mapId]) maps[mapId].map.panTo([lat, lng]);
        },
        flyTo: function (mapId, lat, lng, zoom) {
            if (maps[mapId]) maps[mapId].map.flyTo([lat, lng], zoom);
        },
        destroy: function (mapId) {
            if (!maps[mapId]) return;
            maps[mapId].map.remove();
            delete maps[mapId];
        }
    };
})();
